/*
 * Exception that carries an EError code beside its message; the code is set in the constructor and
 * can only be read afterwards.
 */
using System;

namespace syvelin {
	public class syvelinException : Exception {
		private EError _errorNumber;
		public EError errorNumber { get { return _errorNumber; } }

		public syvelinException(EError errorNumber, String message) : base(message) {
			this._errorNumber = errorNumber;
		}
	}
}
