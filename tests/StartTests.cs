/*
 * Starts the player without a gateway or a saved login and checks the first-run screen. The login
 * dialog's fields and buttons and the status button must exist, and the settings file must hold
 * exactly the LOCALDBMD5 and LOGIN tables. Both elements must keep their anchors across resizes,
 * and buttons pressed on empty fields must log no exception. Box reads x, y, width and height from
 * a screen line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using Xunit;
using Setting = syvelin.Storage.Data.Setting;

namespace Eden.Tests
{
	public class StartTests
	{
		[Fact]
		public void Start_ShowsLoginDialogAndStatusButton()
		{
			using (var s = new EdenSession(withGateway: false, seedLogin: false)) {
				string screen = s.Screen;
				Assert.Contains("text=\"Welcome\"", screen);
				foreach (string field in new[] { "_txtNameValue", "_txtHostValue", "_txtUserValue", "_txtPasswordValue", "_btnPrev", "_btnNext", "_btnOk", "_btnCancel" })
					Assert.NotNull(s.Line(field));
				Assert.NotNull(s.Line("syvelinEdenClientView"));
				var tables = new List<string>();
				using (var db = new SqliteConnection("Data Source=" + Path.Combine(s.dataPath, "setting.eden"))) {
					db.Open();
					// ORDER BY name makes the list comparable, in order, to the expected array.
					using (var cmd = new SqliteCommand("SELECT name FROM sqlite_master WHERE type='table' ORDER BY name", db))
					using (var r = cmd.ExecuteReader())
						while (r.Read())
							tables.Add(r.GetString(0));
				}
				Assert.Equal(new[] { "LOCALDBMD5", "LOGIN" }, tables);
			}
		}

		static float[] Box(string line)
		{
			Match m = Regex.Match(line, @"box=(-?\d+),(-?\d+),(\d+)x(\d+)");
			return new[] { float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value), float.Parse(m.Groups[3].Value), float.Parse(m.Groups[4].Value) };
		}

		// The dialog is aligned TopCenter and the status button BottomRight, again on each screen change.
		[Fact]
		public void Resize_KeepsDialogCentredAtTopAndStatusButtonBottomRight()
		{
			using (var s = new EdenSession(withGateway: false, seedLogin: false)) {
				foreach (int[] wh in new[] { new[] { 800, 600 }, new[] { 1280, 600 } }) {
					s.Do("resize " + wh[0] + " " + wh[1]);
					float[] dialog = Box(s.Line("m_loginView"));
					float[] status = Box(s.Line("syvelinEdenClientView"));
					// The dialog's centre must be within a pixel of the screen's: at 800 wide, x
					// 250 and width 300 give 250 + 150 - 400 = 0.
					Assert.InRange(dialog[0] + dialog[2] / 2 - wh[0] / 2, -1f, 1f);
					Assert.InRange(dialog[1], 0f, 1f);
					// The right and bottom edges must be within a pixel of the screen size.
					Assert.InRange(status[0] + status[2] - wh[0], -1f, 1f);
					Assert.InRange(status[1] + status[3] - wh[1], -1f, 1f);
				}
			}
		}

		// Prev/Next on the blank form create nothing; Connect and Cancel with empty fields throw nowhere.
		[Fact]
		public void ButtonsOnEmptyFields_KeepRunning()
		{
			using (var s = new EdenSession(withGateway: false, seedLogin: false)) {
				TextWriter err = Console.Error, output = Console.Out;
				var log = new StringWriter();
				// Both streams go to one writer so any exception text the player prints is caught;
				// finally restores them even if a click throws.
				Console.SetError(log);
				Console.SetOut(log);
				try {
					s.Do("click _btnNext");
					s.Do("click _btnPrev");
					Assert.Empty(Setting.LoadAllLogins());
					s.Do("click _btnOk");
					s.Do("click _btnCancel");
					s.Do("wait 0.2");
				} finally {
					Console.SetError(err);
					Console.SetOut(output);
				}
				Assert.DoesNotContain("Exception", log.ToString());
				Assert.Contains("text=\"Welcome\"", s.Screen);
			}
		}
	}
}
