/*
 * Forwards WriteLine calls to Unity's Debug.Log, so output goes to the Unity log.
 */
using System;
using UnityEngine;

namespace syvelin {
	public static class Console {
		public static void WriteLine(System.Object obj) {
			Debug.Log(obj);
		}
	}
}
