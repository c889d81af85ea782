/*
 * Checks how the login dialog edits, saves and deletes stored logins. Each session seeds one
 * favourite login named "local" and has no gateway. The tests drive the fields with click, type
 * and done or cancel, and move with Prev and Next. They then compare what is shown with what the
 * settings store holds, and one test restarts the player to check which login loads first.
 */
using System.Linq;
using UnityPlayer;
using Xunit;
using Setting = syvelin.Storage.Data.Setting;

namespace Eden.Tests
{
	// Saved logins driven as a user does (click a field, type, done/cancel, Prev/Next), checked in setting.eden.
	public class LoginTests
	{
		/// <summary>
		/// The four fields of a login. Clearing all of them makes the entry empty.
		/// </summary>
		static readonly string[] Fields = { "_txtNameValue", "_txtHostValue", "_txtUserValue", "_txtPasswordValue" };

		static void Enter(EdenSession s, string field, string text)
		{
			s.Do("click " + field);
			s.Do("type " + text);
			s.Do("done");
		}

		static string Shown(EdenSession s, string field)
		{
			string l = s.Line(field + "/syvelinGui3dMeshText");
			// Returns the text between text=" and the next quote on the field's screen line.
			return l.Substring(l.IndexOf("text=\"") + 6).Split('"')[0];
		}

		static string Stored()
		{
			// Stored logins in load order, as NAME|HOST|USER|PASSWORD joined by ";". With none
			// stored, the result is empty.
			return string.Join(";", Setting.LoadAllLogins().Select(l => l.NAME + "|" + l.HOST + "|" + l.USER + "|" + l.PASSWORD));
		}

		[Fact]
		public void NewLogin_CreatedOnPrev_LoadedFirstAtNextStart()
		{
			using (var s = new EdenSession(withGateway: false)) {
				// Next from the only login opens an empty new entry, which shows the placeholder
				// name.
				s.Do("click _btnNext");
				Assert.Equal("Name e.g. jalrovex Office", Shown(s, "_txtNameValue"));
				Enter(s, "_txtNameValue", "Home");
				Enter(s, "_txtHostValue", "127.0.0.1:2");
				Enter(s, "_txtUserValue", "demo");
				s.Do("click _txtPasswordValue");
				s.Do("type secret");
				// Six typed characters show as six mask characters, and the plain text must not
				// appear anywhere on screen.
				Assert.Equal("●●●●●●", Shown(s, "_txtPasswordValue"));
				Assert.DoesNotContain("secret", s.Screen);
				s.Do("done");
				// Moving away with Prev saves the new entry. The store then lists Home before the
				// seeded local login.
				s.Do("click _btnPrev");
				Assert.Equal("local", Shown(s, "_txtNameValue"));
				Assert.Equal("Home|127.0.0.1:2|demo|secret;local|127.0.0.1:1|admin|admin", Stored());
				s.Do("click _btnNext");
				Assert.Equal("Home", Shown(s, "_txtNameValue"));

				// After a restart on the same data folder, the login saved last (Home) is loaded
				// first.
				s.player.Quit();
				s.player = new Player();
				s.player.Start();
				Assert.Equal("Home", Shown(s, "_txtNameValue"));
				Assert.Equal("127.0.0.1:2", Shown(s, "_txtHostValue"));
			}
		}

		[Fact]
		public void CancelKeepsText_RenameAndHostEditReplace_ClearedLoginDeletedOnNext()
		{
			using (var s = new EdenSession(withGateway: false)) {
				Assert.Equal("local", Shown(s, "_txtNameValue"));
				s.Do("click _txtNameValue");
				s.Do("type Away");
				// Cancel drops the typed text and the field keeps "local".
				s.Do("cancel");
				Assert.Equal("local", Shown(s, "_txtNameValue"));
				Enter(s, "_txtNameValue", "Office");
				// The rename is stored when moving on with Next: the row is replaced, not added.
				s.Do("click _btnNext");
				Assert.Equal("Office|127.0.0.1:1|admin|admin", Stored());
				s.Do("click _btnPrev");
				Enter(s, "_txtHostValue", "127.0.0.1:3");
				s.Do("click _btnNext");
				Assert.Equal("Office|127.0.0.1:3|admin|admin", Stored());
				s.Do("click _btnPrev");
				foreach (string field in Fields)
					Enter(s, field, "");
				// With every field cleared, Next deletes the login, so the store becomes empty.
				s.Do("click _btnNext");
				Assert.Equal("", Stored());
			}
		}

		[Fact]
		public void IndexSetToNewEntrySlot_LoginTypedThereAddedBesideTheLast()
		{
			using (var s = new EdenSession(withGateway: false)) {
				// Index 1 equals the number of stored logins, which is the new-entry slot.
				s.Find("m_loginView").GetComponent<syvelinGui3dLogin>().syvelinController.loginIndex = 1;
				Assert.Equal("Name e.g. jalrovex Office", Shown(s, "_txtNameValue"));
				Enter(s, "_txtNameValue", "Home");
				Enter(s, "_txtHostValue", "127.0.0.1:2");
				s.Do("click _btnPrev");
				Assert.Equal("local", Shown(s, "_txtNameValue"));
				// User and password were never typed, so they are stored empty.
				Assert.Equal("Home|127.0.0.1:2||;local|127.0.0.1:1|admin|admin", Stored());
			}
		}
	}
}
