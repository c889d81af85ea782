/*
 * Tests the weekly heating schedule held on one BinaryData value: a 673-byte array with a first
 * byte followed by 168 hourly floats. Index day * 24 + hour puts Tuesday 08:00 at 32. Each test
 * drives the schedule widget through its day, edit, copy and paste buttons and closes its modal
 * region. It then compares the array the gateway holds with the expected week, and Text reads a
 * mesh text's contents.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using EdenGateway;
using Xunit;

namespace Eden.Tests
{
	public class ThermoWeekTests
	{
		const string Hour08 = "syvelinGui3dTunerWeek/08/syvelinGui3dMeshText";

		static string Text(EdenSession s, string name)
		{
			string l = s.Line(name);
			return l == null ? null : Regex.Match(l, "text=\"([^\"]*)\"").Groups[1].Value;
		}

		// The gateway's week fills the sliders; Tuesday 08:00 dragged, Off, closed: the 673-byte array holds that edit only.
		[Fact]
		public void Schedule_ShowsGatewayWeek_SendsEditsOnClose()
		{
			byte[] week = new byte[673];
			week[0] = 1;
			// Hour h of every day gets 16 + 0.5h, so 08:00 is 20.0 on every day.
			for (int i = 0; i < 168; i++)
				Buffer.BlockCopy(BitConverter.GetBytes(16f + (i % 24) * 0.5f), 0, week, 1 + i * 4, 4);
			// The session is not started, so the week is in place before the player is created.
			using (var s = new EdenSession(start: false)) {
				s.gateway.Set(116, GwType.BinaryData, week);
				s.player = new UnityPlayer.Player();
				s.player.Start();
				Assert.True(s.WaitConnected());
				Assert.True(s.WaitFor(() => s.Line("Weekly heating") != null));
				s.Do("click Weekly heating");
				// Tuesday is clicked again on each poll until 08:00 shows the seeded 20.0.
				Assert.True(s.WaitFor(() => { s.Do("click _tuesday"); return Text(s, Hour08) == "20.0"; }));
				s.Do("drag syvelinGui3dTunerWeek/08 0.5 0.8 0.5 0.3");
				float edited = float.Parse(Text(s, Hour08), CultureInfo.InvariantCulture);
				Assert.True(edited > 20f);
				s.Do("click _off");
				s.Do("click _modalRegion 0.02 0.98");
				byte[] sent = null;
				// The seeded first byte is 1, so waiting for 0 tells the client's write apart from
				// the seeded week.
				Assert.True(s.WaitFor(() => (sent = s.gateway.GetValue(116).data)[0] == 0));
				Assert.Equal(673, sent.Length);
				for (int i = 0; i < 168; i++)
					Assert.Equal(i == 24 + 8 ? edited : 16f + (i % 24) * 0.5f, BitConverter.ToSingle(sent, 1 + i * 4));
			}
		}

		// Slider edits land in the shown day: not in a day fetched with GetDay, nor in a day toggled off in edit mode.
		[Fact]
		public void SliderEdits_GoToShownDay_NotFetchedOrDeselected()
		{
			using (var s = new EdenSession()) {
				Assert.True(s.WaitConnected());
				Assert.True(s.WaitFor(() => s.Line("Weekly heating") != null));
				s.Do("click Weekly heating");
				s.Do("click _tuesday");
				syvelinIGui3dTunerWeekController tuner = s.Find("syvelinGui3dTunerWeek").GetComponent<syvelinGui3dTunerWeek>().syvelinController;
				// A copy taken before the edits is the expected week.
				float[] week = (float[])tuner.hoursWeekValues.Clone();
				// Fetching Thursday, day 3, must not move the following drag away from Tuesday.
				tuner.GetDay(3);
				s.Do("drag syvelinGui3dTunerWeek/08 0.5 0.8 0.5 0.3");
				s.Do("click _edit");
				s.Do("click _wednesday");
				// Wednesday clicked twice in edit mode is toggled on and off, so the second drag
				// must land only on Tuesday.
				s.Do("click _wednesday");
				s.Do("drag syvelinGui3dTunerWeek/08 0.5 0.8 0.5 0.1");
				string painted = Text(s, Hour08);
				s.Do("click _edit");
				Assert.Equal(painted, Text(s, Hour08));
				s.Do("click _modalRegion 0.02 0.98");
				byte[] sent = null;
				Assert.True(s.WaitFor(() => (sent = s.gateway.GetValue(116).data) != null && sent.Length == 673));
				for (int i = 0; i < 168; i++)
					Assert.Equal(i == 24 + 8 ? float.Parse(painted, CultureInfo.InvariantCulture) : week[i], BitConverter.ToSingle(sent, 1 + i * 4));
			}
		}

		// Copy on one schedule, Paste on another: the message box's Cancel keeps the target week, its OK copies the source's.
		[Fact]
		public void CopyPaste_ConfirmedThroughMessageBox()
		{
			string dir = Path.Combine(Path.GetTempPath(), "eden-week-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			// Doubled braces are literal braces for string.Format, and {0}, {1} and {2} are the
			// name, uid and x.
			string widget = "{{\"type\":\"ThermoWeek\",\"name\":\"{0}\",\"uid\":{1},\"x\":{2},\"y\":-0.03,\"w\":0.22,\"h\":0.22,\"view\":\"Classic\",\"states\":[{{}},{{}}]}}";
			File.WriteAllText(Path.Combine(dir, "project.json"), "[" + string.Format(widget, "WeekA", 201, "0.03") + "," + string.Format(widget, "WeekB", 202, "0.31") + "]");
			try {
				using (var s = new EdenSession(projectJson: Path.Combine(dir, "project.json"))) {
					Assert.True(s.WaitConnected());
					Assert.True(s.WaitFor(() => s.Line("WeekB") != null));
					s.Do("click WeekA");
					s.Do("click _tuesday");
					s.Do("drag syvelinGui3dTunerWeek/08 0.5 0.8 0.5 0.3");
					string copied = Text(s, Hour08);
					s.Do("click _copy");
					Assert.Contains("text=\"Copy Setting ?\"", s.Screen);
					s.Do("click _buttonLeft");
					s.Do("click _modalRegion 0.02 0.98");

					s.Do("click WeekB");
					s.Do("click _tuesday");
					string before = Text(s, Hour08);
					// The target's value must differ from the copied one, or a paste could not be
					// observed.
					Assert.NotEqual(copied, before);
					s.Do("click _paste");
					Assert.Contains("text=\"Paste Setting from WeekA ?\"", s.Screen);
					s.Do("click _buttonRight");
					Assert.Null(s.Line("_messageBox"));
					Assert.Equal(before, Text(s, Hour08));
					s.Do("click _paste");
					s.Do("click _buttonLeft");
					Assert.Equal(copied, Text(s, Hour08));
					// In edit mode a paste shows the pasted day.
					s.Do("drag syvelinGui3dTunerWeek/08 0.5 0.8 0.5 0.1");
					s.Do("click _edit");
					s.Do("click _paste");
					s.Do("click _buttonLeft");
					Assert.Equal(copied, Text(s, Hour08));
					// Once the copied schedule is rebuilt away, Paste offers nothing.
					s.Do("click _modalRegion 0.02 0.98");
					// The rewritten project gives uid 201 a new name, so the copied source is gone
					// after Reload.
					File.WriteAllText(Path.Combine(dir, "project.json"), "[" + string.Format(widget, "WeekC", 201, "0.03") + "," + string.Format(widget, "WeekB", 202, "0.31") + "]");
					s.gateway.Reload();
					Assert.True(s.WaitFor(() => s.Line("WeekC") != null && s.Line("WeekA") == null));
					s.Do("click WeekB");
					s.Do("click _paste");
					Assert.Null(s.Line("_messageBox"));
				}
			}
			finally {
				// The directory is kept until the session is disposed because the test rewrites
				// project.json for Reload.
				Directory.Delete(dir, true);
			}
		}
	}
}
