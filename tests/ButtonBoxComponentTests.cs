using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Eden.Tests
{
	// The button-box components (issue 7) in the player against the gateway: the look of the gateway's value, and the writes a click sends.
	public class ButtonBoxComponentTests : IDisposable
	{
		/// <summary>
		/// Each test gets its own instance and so its own folder, and the rewritten project.json is
		/// never shared between tests.
		/// </summary>
		private readonly string m_dir = Path.Combine(Path.GetTempPath(), "eden-test-buttonbox-" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			// A folder that can't be deleted is left behind rather than failing a test that
			// passed.
			try { Directory.Delete(m_dir, true); } catch (Exception) {}
		}

		// The sample project, with Combo (104, withoutCache), Seeker (106) and HDScenario (108) in Modal view, the others as in the sample.
		EdenSession Start()
		{
			Directory.CreateDirectory(m_dir);
			JArray project = JArray.Parse(File.ReadAllText(Path.Combine(EdenSession.SampleProject, "project.json")));
			foreach (JObject c in project) {
				if ((int)c["uid"] == 104) c["withoutCache"] = true;
				if ((int)c["uid"] == 106 || (int)c["uid"] == 108) c["view"] = "Modal";
			}
			File.WriteAllText(Path.Combine(m_dir, "project.json"), project.ToString());
			File.Copy(Path.Combine(EdenSession.SampleProject, "values.txt"), Path.Combine(m_dir, "values.txt"), true);
			var s = new EdenSession(projectJson: Path.Combine(m_dir, "project.json"));
			Assert.True(s.WaitConnected());
			return s;
		}

		// Waits until the component shows its value (no more the 0.25 alpha of the waiting look).
		static void Ready(EdenSession s, string name)
		{
			// An alpha of 0.25 is 0.25 × 255 ≈ 64, that is 0x40 in the colour the screen line
			// shows.
			Assert.True(s.WaitFor(() => { string l = s.Line(name); return l != null && !l.Contains("40 vcolor"); }), name + " never left the waiting look");
			// Writes made while the component loads are dropped, so Writes only sees what the test
			// causes.
			s.gateway.ClearReceived();
		}

		// The parameter writes the gateway received, as "uid=value".
		static string[] Writes(EdenSession s)
		{
			// Ids from 1000000 up, such as the 1010xxx frames ConnectTests checks, are left out,
			// so only parameter uids count.
			return s.gateway.GetReceived().Where(r => r.kind == "Command" && r.frame.scope == EdenGateway.GwScope.Write && r.frame.id < 1000000)
				.Select(r => r.frame.id + "=" + r.frame.text).ToArray();
		}

		static void WaitWrites(EdenSession s, params string[] expected)
		{
			// The result isn't asserted: too few writes show up in the Assert.Equal below.
			s.WaitFor(() => Writes(s).Length >= expected.Length, 5);
			// WaitFor on false just runs frames for 0.3 s, so a write beyond the expected ones has
			// time to arrive and fail the assert.
			s.WaitFor(() => false, 0.3);
			Assert.Equal(expected, Writes(s));
		}

		static string Color(EdenSession s, string name)
		{
			// An empty string when the line has no colour.
			return Regex.Match(s.Line(name), " color=#(\\w+)").Groups[1].Value;
		}

		// Clicks button i of n in the component's box.
		static void Pick(EdenSession s, string name, int i, int n)
		{
			// Clicks the centre of the button: i = 2 of n = 3 gives x = 2.5 / 3 ≈ 0.833. The
			// invariant culture keeps the decimal point a dot in any locale.
			s.Do(string.Format("click {0}/syvelinGui3dButtonsBox {1} 0.6", name, ((i + 0.5) / n).ToString(System.Globalization.CultureInfo.InvariantCulture)));
		}

		[Fact]
		public void Shutter_BoxSendsOneBasedValue()
		{
			using (var s = Start()) {
				Ready(s, "Bedroom shutter");
				s.Do("click Bedroom shutter");
				Assert.Equal(3, s.Screen.Split('\n').Count(l => l.Contains("Bedroom shutter/syvelinGui3dButtonsBox/syvelinGui3dButton ")));
				Pick(s, "Bedroom shutter", 2, 3);
				Pick(s, "Bedroom shutter", 0, 3);
				// Index 2 writes 3 and index 0 writes 1: the value is the index plus one.
				WaitWrites(s, "102=3", "102=1");
			}
		}

		// A value the box has no button for (Shutter 0, Pulse past the last) must not be written back to the gateway.
		[Fact]
		public void ShutterAndPulse_ValueOutsideTheBoxSendsNothingBack()
		{
			using (var s = Start()) {
				Ready(s, "Bedroom shutter");
				Ready(s, "Garage door");
				s.gateway.Set(102, "uchar", "0");
				s.gateway.Set(103, "uchar", "5");
				// The check is that nothing arrives, so a full second is given for a wrong write
				// to show up.
				s.WaitFor(() => false, 1);
				Assert.Empty(Writes(s));
			}
		}

		[Fact]
		public void Pulse_SendsOneOnPressAndZeroOnRelease()
		{
			using (var s = Start()) {
				Ready(s, "Garage door");
				s.Do("click Garage door");
				WaitWrites(s, "103=1", "103=0");
			}
		}

		[Fact]
		public void Combo_ModalBoxCentredSendsChosenIndexEachTimeWithoutCache()
		{
			using (var s = Start()) {
				Ready(s, "Heating mode");
				s.Do("click Heating mode");
				Assert.NotNull(s.Line("_modalRegion"));
				Match box = Regex.Match(s.Line("Heating mode/syvelinGui3dButtonsBox"), "box=(\\d+),(\\d+),(\\d+)x(\\d+)");
				// The box's centre (x + w/2, y + h/2) must lie within 10 px of (512, 384).
				Assert.InRange(int.Parse(box.Groups[1].Value) + int.Parse(box.Groups[3].Value) / 2, 502, 522);
				Assert.InRange(int.Parse(box.Groups[2].Value) + int.Parse(box.Groups[4].Value) / 2, 374, 394);
				Pick(s, "Heating mode", 2, 3);
				// The same pick twice gives two writes, Combo being set withoutCache in Start.
				Pick(s, "Heating mode", 2, 3);
				WaitWrites(s, "104=2", "104=2");
			}
		}

		[Fact]
		public void Lock_OnlyTheRightPasswordOpensIt()
		{
			using (var s = Start()) {
				Ready(s, "Front gate");
				s.Do("click Front gate");
				Assert.NotNull(s.Line("_textPassword"));
				s.Do("type 9999");
				s.Do("done");
				s.WaitFor(() => false, 0.5);
				// A wrong password writes nothing.
				Assert.Empty(Writes(s));
				// The password field edits on the popup plane z=0: were the icon on it too, the field's own focus click would hit the icon again and again.
				Assert.True(s.Find("Front gate").transform.position.z > 0.001f, "the plant's components must lie behind the popup plane");
				s.Do("type 1234");
				s.Do("done");
				WaitWrites(s, "105=1");
			}
		}

		[Fact]
		public void Seeker_ModalBoxSendsOneToPrevOrNext()
		{
			using (var s = Start()) {
				Ready(s, "Music track");
				s.Do("click Music track");
				Pick(s, "Music track", 1, 2);
				Pick(s, "Music track", 0, 2);
				// The second button writes to 107 and the first to 106.
				WaitWrites(s, "107=1", "106=1");
			}
		}

		[Fact]
		public void HDScenario_ModalBoxSendsChosenState()
		{
			using (var s = Start()) {
				Ready(s, "Good night");
				s.Do("click Good night");
				Pick(s, "Good night", 1, 2);
				Pick(s, "Good night", 0, 2);
				WaitWrites(s, "108=1", "108=0");
			}
		}

		[Fact]
		public void VRScenario_TogglesAndPulsesWhileOn()
		{
			using (var s = Start()) {
				Ready(s, "Holiday");
				s.Do("click Holiday");
				WaitWrites(s, "109=1");
				// While on, the colour's alpha leaves FF as the pulse runs.
				Assert.True(s.WaitFor(() => !Color(s, "Holiday").EndsWith("FF")), "no pulse while on");
				s.Do("click Holiday");
				WaitWrites(s, "109=1", "109=0");
				Assert.True(s.WaitFor(() => Color(s, "Holiday").EndsWith("FF")));
				// Once off, the colour must stay opaque, not pulse again.
				s.WaitFor(() => false, 0.3);
				Assert.EndsWith("FF", Color(s, "Holiday"));
			}
		}

		[Fact]
		public void InfoTextColor_ShowsLookAndTextOfEachValue()
		{
			using (var s = Start()) {
				Assert.True(s.WaitFor(() => s.Line("Back door") != null && Color(s, "Back door") == "00FF00FF" && s.Line("Back door/syvelinGui3dMeshText").Contains("text=\"Closed\"")));
				s.gateway.Set(119, "uchar", "1");
				Assert.True(s.WaitFor(() => Color(s, "Back door") == "FF0000FF" && s.Line("Back door/syvelinGui3dMeshText").Contains("text=\"Open\"")));
			}
		}

		// Fetching a button through the box's getter leaves the selection: after the next pick only the picked button is lit.
		[Fact]
		public void Shutter_FetchedButtonLeavesTheSelectionToThePick()
		{
			using (var s = Start()) {
				Ready(s, "Bedroom shutter");
				s.Do("click Bedroom shutter");
				UnityEngine.GameObject box = s.Find("Bedroom shutter/syvelinGui3dButtonsBox");
				box.GetComponent<syvelinGui3dButtonsBox>().syvelinController.GetButton(2);
				Pick(s, "Bedroom shutter", 1, 3);
				WaitWrites(s, "102=2");
				// A button counts as lit when its _AlphaColor alpha is above 0.
				Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, box.transform.childCount).Select(i => box.transform.GetChild(i))
					.Where(t => t.name == "syvelinGui3dButton").Select(t => t.renderer.sharedMaterial.GetColor("_AlphaColor").a > 0f).ToArray());
			}
		}
	}
}
