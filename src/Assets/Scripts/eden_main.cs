/*
 * Unity behaviour that, on Awake, points the settings database at the user data folder, creates
 * it, picks a skin, builds the system and the Eden scene, and logs any exception.
 */
using System;
using UnityEngine;

using syvelin;

public class eden_main : MonoBehaviour {
	
	private syvelinIEdenSceneController m_scene = null;

	private void Awake() {
		try {
			syvelin.Storage.Data.Setting.pathDb = syvelin.Globals.DirectoryUserData + Globals.DirectorySeparatorChar + "setting.eden";
			syvelin.Storage.Data.Setting.Create();
			syvelinGui3dSystem.SetSkin(syvelinGui3dSystem.ESkin.Quadera);
			syvelinBuilder.BuildSystem("syvelinEdenWorld", 60);
			this.m_scene = syvelinBuilder.BuildEdenScene().syvelinController;
		}catch(Exception e) {
			syvelin.Console.WriteLine(e);
		}
	}

	private void Start() {
	}
}
