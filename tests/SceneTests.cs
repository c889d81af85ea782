/*
 * Runs the whole program against a gateway that serves a project written for each test. Project
 * writes the widget JSON and the seeded values into a temporary folder, and Connected starts a
 * session on it and waits until the scene has replaced the login view. The tests then read widget
 * colours, texts and boxes from the screen dump, and the gateway's received frames, while the
 * gateway changes values, takes a switch write or reloads a new project.
 */
using System;
using System.IO;
using System.Linq;
using EdenGateway;
using Xunit;

namespace Eden.Tests
{
	// Scene plant built from the gateway's DB (project JSON + sample images), values pushed by the gateway, Switch
	// control, Logout/Connect/Cancel and reload, all through the program as a user runs it.
	public class SceneTests : IDisposable
	{
		/// <summary>
		/// The 'on' state's colour [1,1,0.6,1] shows as #FFFF99FF after a click, because 0.6 × 255
		/// = 153 = 0x99.
		/// </summary>
		const string Switch = "{\"type\":\"Switch\",\"name\":\"Hall light\",\"uid\":201,\"x\":0.03,\"y\":-0.03,\"w\":0.22,\"h\":0.22,\"view\":\"Classic\",\"states\":[{\"image\":\"img01_off.png\"},{\"image\":\"img02_on.png\",\"color\":[1,1,0.6,1]}]}";
		const string Idle = "{\"type\":\"Switch\",\"name\":\"Idle light\",\"uid\":202,\"x\":0.31,\"y\":-0.03,\"w\":0.22,\"h\":0.22,\"view\":\"Classic\",\"states\":[{\"image\":\"img01_off.png\"},{\"image\":\"img02_on.png\"}]}";
		const string Text = "{\"type\":\"InfoText\",\"name\":\"Outside\",\"uid\":217,\"x\":1.15,\"y\":-1.08,\"w\":0.22,\"h\":0.22,\"view\":\"Classic\",\"states\":[{\"image\":\"img01_off.png\",\"textColor\":[1,1,1,1]}]}";
		const string Alarm = "{\"type\":\"InfoColor\",\"name\":\"Alarm\",\"uid\":218,\"x\":0.03,\"y\":-1.08,\"w\":0.22,\"h\":0.22,\"view\":\"Widget\",\"states\":[{\"image\":\"img01_off.png\",\"color\":[0,1,0,1]},{\"image\":\"img02_on.png\",\"color\":[1,0,0,1]}]}";
		/// <summary>
		/// Only uids 201, 217 and 218 are seeded, so the Idle light (202) starts with no value.
		/// </summary>
		const string Values = "201 uchar 0\n217 string 7.5 °C\n218 uchar 0\n";

		readonly string m_dir = Path.Combine(Path.GetTempPath(), "eden-scene-" + Guid.NewGuid().ToString("N"));

		string Project(string json)
		{
			Directory.CreateDirectory(m_dir);
			// Both files go into the same folder, which the gateway is given as the project path.
			File.WriteAllText(Path.Combine(m_dir, "values.txt"), Values);
			File.WriteAllText(Path.Combine(m_dir, "project.json"), json);
			return Path.Combine(m_dir, "project.json");
		}

		EdenSession Connected(string json)
		{
			var s = new EdenSession(projectJson: Project(json));
			// Connected means the logout button is shown and the login view is gone. On timeout,
			// the screen dump is the failure message.
			Assert.True(s.WaitFor(() => s.Line("m_logout") != null && s.Line("m_loginView") == null), s.Screen);
			return s;
		}

		static string Color(EdenSession s, string name)
		{
			string l = s.Line(name);
			// Takes the 9 characters after " color=": a '#' and 8 hex digits.
			return l == null ? null : l.Substring(l.IndexOf(" color=") + 7, 9);
		}

		static string Shown(EdenSession s, string name)
		{
			string l = s.Line(name + "/syvelinGui3dMeshText");
			return l == null ? null : l.Substring(l.IndexOf("text=\"") + 6).Split('"')[0];
		}

		static bool Has(EdenSession s, GwScope scope, uint uid, string text = null)
		{
			// Any received frame with this scope and uid matches. The text is compared only when
			// given.
			return s.gateway.GetReceived().Any(r => r.frame.scope == scope && r.frame.id == uid && (text == null || r.frame.text == text));
		}

		[Fact]
		public void Build_ShowsNamedWidgetsOnScreen_WaitingUntilValueAnswered()
		{
			using (var s = Connected("[" + Switch + "," + Idle + "," + Text + "," + Alarm + "]")) {
				Assert.True(s.WaitFor(() => Shown(s, "Outside") == "7.5" && Color(s, "Hall light") == "#FFFFFFCC" && Color(s, "Alarm") == "#00FF00FF"), s.Screen);
				// The Idle light never gets a value, and its colour is expected to end in 40.
				Assert.EndsWith("40", Color(s, "Idle light"));
				foreach (string name in new[] { "Hall light", "Idle light", "Outside", "Alarm" }) {
					string box = s.Line(name).Split(new[] { " box=" }, StringSplitOptions.None)[1].Split(' ')[0];
					// The box reads as "x,y,wxh". Replacing 'x' by ',' gives four integers, which
					// must lie within 1024 × 768.
					int[] v = box.Replace('x', ',').Split(',').Select(int.Parse).ToArray();
					Assert.True(v[0] >= 0 && v[1] >= 0 && v[0] + v[2] <= 1024 && v[1] + v[3] <= 768, name + " " + box);
				}
			}
		}

		[Fact]
		public void GatewaySet_UpdatesWidgets()
		{
			using (var s = Connected("[" + Idle + "," + Text + "," + Alarm + "]")) {
				Assert.True(s.WaitFor(() => Shown(s, "Outside") == "7.5" && Color(s, "Alarm") == "#00FF00FF"), s.Screen);
				// The Idle light gets its first value here, so it leaves its waiting colour.
				s.gateway.Set(202, "uchar", "1");
				s.gateway.Set(217, "string", "21.5 °C");
				s.gateway.Set(218, "uchar", "1");
				Assert.True(s.WaitFor(() => Color(s, "Alarm") == "#FF0000FF" && Shown(s, "Outside") == "21.5" && Color(s, "Idle light") == "#FFFFFFCC"), s.Screen);
			}
		}

		[Fact]
		public void SwitchClick_WritesNewByte_ShowsEchoedState()
		{
			using (var s = Connected("[" + Switch + "]")) {
				Assert.True(s.WaitFor(() => Color(s, "Hall light") == "#FFFFFFCC"));
				s.Do("click Hall light");
				// The click must write "1" for uid 201, and the widget must show the 'on' colour
				// from the gateway's echo.
				Assert.True(s.WaitFor(() => Has(s, GwScope.Write, 201, "1") && Color(s, "Hall light") == "#FFFF99FF"), s.Screen);
				Assert.Equal("1", s.gateway.GetValue(201).text);
			}
		}

		[Fact]
		public void Logout_ShowsLogin_ConnectAgainRefreshes()
		{
			using (var s = Connected("[" + Switch + "]")) {
				s.Do("click m_logout");
				Assert.NotNull(s.Line("_btnOk"));
				// Clearing first means the read of 201 below must come from the new connect.
				s.gateway.ClearReceived();
				s.Do("click _btnOk");
				Assert.True(s.WaitFor(() => s.Line("m_loginView") == null && Has(s, GwScope.Read, 201)), s.Screen);
				Assert.NotNull(s.Line("Hall light"));
			}
		}

		[Fact]
		public void Reload_AfterProjectChanged_RebuildsFromNewDb()
		{
			using (var s = Connected("[" + Switch + "]")) {
				// Overwrites the same project files, so Reload serves a DB with the Alarm only.
				Project("[" + Alarm + "]");
				s.gateway.Reload();
				Assert.True(s.WaitFor(() => Color(s, "Alarm") == "#00FF00FF" && s.Line("Hall light") == null), s.Screen);
			}
		}

		[Fact]
		public void Build_SkipsUnknownType()
		{
			// The unknown type "Gizmo" must be skipped without stopping the Switch after it from
			// being built.
			using (var s = Connected("[{\"type\":\"Gizmo\",\"name\":\"Odd\",\"uid\":300,\"x\":0,\"y\":0,\"w\":0.2,\"h\":0.2}," + Switch + "]")) {
				Assert.True(s.WaitFor(() => Color(s, "Hall light") == "#FFFFFFCC"), s.Screen);
				Assert.Null(s.Find("Odd"));
			}
		}

		[Theory]
		[InlineData("")]
		[InlineData("{not json")]
		public void Build_EmptyOrInvalidProject_StillEnds(string json)
		{
			// Even an empty or malformed project still gets past the login view to a connected
			// scene.
			using (var s = Connected(json)) {
				Assert.Null(s.Line("Hall light"));
			}
		}

		public void Dispose()
		{
			// Deletion errors are ignored.
			try { Directory.Delete(m_dir, true); } catch (Exception) {}
		}
	}
}
