using UnityEngine;
using System;

namespace syvelin.Video
{
	public interface IMjpegStream
	{
		// read host updated on updated quick succession
		String host { get; }

		ushort port { get; }

		// set / get url
		String source { get; set; }

		// read only url.
		String url { get; }

		// the user used to autenticate at the camera
		String user { get; }

		// the password to input at the camera for autentication
		String password { get; }

		// the remote procedure call to handle the error when occurs
		MjpegStream.PtrOnErrorCallback onErrorCallback { get; set; }

		// the remote procedure call to handle the data packet when occurs
		MjpegStream.PtrOnDataCallback onDataCallback { get; set; }

		byte[] DequeueFrame();

		byte[] PeekFrame();

		void DeleteAllFrames();

		String Dump();
	}
}
