/*
 * Checks both directions between widgets in the player and the in-process gateway: a click, drag
 * or held press must arrive as a write frame for the widget's uid, and a value the gateway sets
 * must show in the widget's screen line. Open writes the project beside a copy of the sample
 * values.txt and waits until those values are on screen. Sent consumes the newest write of a uid,
 * Hold presses the mouse through Input, and the other helpers parse screen lines and the bar-graph
 * mesh.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using EdenGateway;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace Eden.Tests
{
	// Slider, Thermostat, Tuner, WidgetDimmer, Color, InfoText, BarGraph: the user's action in the player, the write
	// the gateway receives, and what the widgets show of the gateway's values (sample values.txt).
	public class SliderDisplayComponentTests
	{
		/// <summary>
		/// Open turns the single quotes into double quotes. Lamp switches on uid 113 and dims on
		/// uid2 114, and its second and third states are the grey and yellow icons checked after
		/// Off and On. Energy's min 0 and max 40 set the bar scale.
		/// </summary>
		const string Project = @"[
{'type':'Slider','name':'Blind','uid':110,'x':0.05,'y':-0.05,'w':0.2,'h':0.2,'view':'Modal','states':[{}]},
{'type':'Thermostat','name':'Setpoint','uid':111,'x':0.05,'y':-0.35,'w':0.2,'h':0.2,'states':[{}]},
{'type':'Tuner','name':'Volume','uid':112,'x':0.05,'y':-0.65,'w':0.2,'h':0.2,'states':[{}]},
{'type':'BarGraph','name':'Energy','uid':120,'x':0.05,'y':-1.45,'w':0.6,'h':0.1,'view':'Widget','states':[{}],'min':0,'max':40},
{'type':'Color','name':'Mood','uid':115,'x':2.4,'y':-0.35,'w':0.2,'h':0.2,'states':[{},{}]},
{'type':'WidgetDimmer','name':'Lamp','uid':113,'uid2':114,'x':2.4,'y':-0.05,'w':0.2,'h':0.2,'states':[{},{'color':[0.5,0.5,0.5,1]},{'color':[1,1,0,1]}]},
{'type':'InfoText','name':'Outside','uid':117,'x':0.05,'y':-0.95,'w':0.2,'h':0.2,'states':[{}]}]";

		static EdenSession Open()
		{
			// A GUID-named directory keeps sessions from sharing files.
			string dir = Path.Combine(Path.GetTempPath(), "eden-t8-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			File.Copy(Path.Combine(EdenSession.SampleProject, "values.txt"), Path.Combine(dir, "values.txt"));
			File.WriteAllText(Path.Combine(dir, "project.json"), Project.Replace('\'', '"'));
			EdenSession s = new EdenSession(projectJson: Path.Combine(dir, "project.json"));
			Directory.Delete(dir, true);
			// Once the seeded Outside value is on screen, the gateway's values have loaded, so no
			// test acts before that.
			Assert.True(s.WaitFor(() => Text(s, "Outside") == "12.5", 20), s.Screen);
			return s;
		}

		static string Text(EdenSession s, string name)
		{
			string line = s.Line(name + "/syvelinGui3dMeshText");
			// A missing line gives null, and a line without the pattern gives an empty string.
			return line == null ? null : Regex.Match(line, "text=\"(.*)\" color").Groups[1].Value.Trim();
		}

		static float Width(EdenSession s, string name)
		{
			return float.Parse(Regex.Match(s.Line(name), @" box=-?\d+,-?\d+,(\d+)x").Groups[1].Value);
		}

		// The value of the next write of this uid the gateway receives.
		static object Sent(EdenSession s, uint uid)
		{
			GwReceived r = null;
			// LastOrDefault takes the newest write of this uid, and clearing afterwards means a
			// later call sees only newer writes.
			Assert.True(s.WaitFor(() => (r = s.gateway.GetReceived().LastOrDefault(x => x.frame != null && x.frame.id == uid && x.frame.scope == GwScope.Write)) != null), "no write of " + uid);
			s.gateway.ClearReceived();
			return r.frame.value;
		}

		// The player has no command to keep the button down: the same Input calls as its click, with time between.
		static void Hold(EdenSession s, string name, float u, float v, double seconds)
		{
			Rect box;
			Player.ScreenBox(s.Find(name), out box);
			// v counts from the top of the box, so u 0.9 and v 0.5 put the pointer 90% across at
			// mid height.
			Mouse("SetMousePosition", new Vector3(box.x + u * box.width, box.y + (1f - v) * box.height, 0f));
			s.player.Frames(1);
			Mouse("SetMouseButton", 0, true);
			s.player.Wait(seconds);
			Mouse("SetMouseButton", 0, false);
			s.player.Frames(3);
		}

		static void Mouse(string method, params object[] args)
		{
			typeof(Input).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
		}

		static int LitBars(EdenSession s)
		{
			Color[] c = s.Find("Energy/syvelinGui3dBarGraph/syvelinGui3dMeshBarGraph").GetComponent<MeshFilter>().mesh.colors;
			// Lit vertices are scaled to tenths with integer division: 36 lit of 120 gives 36 * 10
			// / 120 = 3.
			return c.Count(x => x.a > 0.5f) * 10 / c.Length;
		}

		[Fact]
		public void Slider_DragToThreeQuartersSendsOnRelease_ReopenedFillShowsTheValue()
		{
			using (EdenSession s = Open()) {
				s.Do("click Blind");
				s.Do("drag Blind/syvelinGui3dSlider 0.1 0.5 0.75 0.5");
				Assert.Equal(0.75f, (float)Sent(s, 110), 3);
				// Closing and reopening shows that the fill follows the sent value: its width over
				// the slider's width must be 0.75.
				s.Do("click _modalRegion 0.05 0.95");
				s.Do("click Blind");
				Assert.Equal(0.75, Width(s, "Blind/syvelinGui3dSlider/syvelinGui3dBackground") / Width(s, "Blind/syvelinGui3dSlider"), 2);
			}
		}

		[Fact]
		public void Thermostat_PlusSendsHalfADegreeMore_HoldingPlusRepeats()
		{
			using (EdenSession s = Open()) {
				s.Do("click Setpoint");
				s.Do("click Setpoint/syvelinGui3dTuner 0.9 0.5");
				Assert.Equal(22f, (float)Sent(s, 111));
				// Held for 1.6 seconds, plus must repeat at least three steps past 22, reaching
				// 23.5.
				Hold(s, "Setpoint/syvelinGui3dTuner", 0.9f, 0.5f, 1.6);
				Assert.InRange((float)Sent(s, 111), 23.5f, 40f);
			}
		}

		[Fact]
		public void Tuner_NegativeValueSnapsToItsNearestStep()
		{
			using (EdenSession s = Open()) {
				s.Do("click Volume");
				s.gateway.Set(112, "float", "-0.96");
				Assert.True(s.WaitFor(() => Text(s, "Volume/syvelinGui3dTuner/syvelinGui3dSlider") != "3.5"));
				// -0.96 shows as the nearest step, -1.0, so plus from there sends -0.9.
				Assert.Equal("-1.0", Text(s, "Volume/syvelinGui3dTuner/syvelinGui3dSlider"));
				s.Do("click Volume/syvelinGui3dTuner 0.9 0.5");
				Assert.Equal(-0.9f, (float)Sent(s, 112), 4);
			}
		}

		[Fact]
		public void WidgetDimmer_SwitchSendsByteAndIconFollows_IntensityDragSendsFloat()
		{
			using (EdenSession s = Open()) {
				s.Do("click Lamp");
				s.Do("click Lamp/syvelinGui3dDimmer 0.2 0.3");
				Assert.Equal((byte)0, Sent(s, 113));
				Assert.True(s.WaitFor(() => s.Line("Lamp").Contains("color=#808080FF")), s.Line("Lamp"));
				Assert.Contains("text=\"Off\"", s.Line("Lamp/syvelinGui3dMeshText"));
				s.Do("click Lamp/syvelinGui3dDimmer 0.7 0.3");
				Assert.Equal((byte)1, Sent(s, 113));
				Assert.True(s.WaitFor(() => s.Line("Lamp").Contains("color=#FFFF00FF")), s.Line("Lamp"));
				s.Do("drag Lamp/syvelinGui3dDimmer/syvelinGui3dSlider 0.5 0.5 0.3 0.5");
				Assert.Equal(0.3f, (float)Sent(s, 114), 2);
				Assert.True(s.WaitFor(() => s.Line("Lamp/syvelinGui3dMeshText").Contains("text=\"30 %\"")), s.Line("Lamp/syvelinGui3dMeshText"));
			}
		}

		[Fact]
		public void Color_PickingRedSendsRedUint_WhiteButton_ShowsTheGatewaysColour()
		{
			using (EdenSession s = Open()) {
				s.Do("click Mood");
				s.Do("click Mood/syvelinGui3dColor/_colorMap 0.02 0.5");
				uint c = (uint)Sent(s, 115);
				// Red is the low byte: the map's left edge must give it above C0 hex, with the
				// next two bytes below 40 hex.
				Assert.True((c & 0xFF) > 0xC0 && (c >> 8 & 0xFF) < 0x40 && (c >> 16 & 0xFF) < 0x40, c.ToString("X8"));
				s.Do("click Mood/syvelinGui3dColor/_colorWhite");
				Assert.Equal(0xFFFFFFFFu, Sent(s, 115));
				// 16711680 is 00FF0000 hex, full value in the third byte, which the widget shows
				// as blue.
				s.gateway.Set(115, "uint", "16711680");
				Assert.True(s.WaitFor(() => s.Line("Mood/syvelinGui3dColor").Contains("color=#0000FF80")), s.Line("Mood/syvelinGui3dColor"));
			}
		}

		[Fact]
		public void RgbRectangle_SevenColumnsAndFourRowsSpanTheWholeSize()
		{
			Bounds b = syvelinMeshBuilder.RgbRectangle(0.6f, 0.3f).bounds;
			Assert.Equal(0.6f, b.size.x, 4);
			Assert.Equal(0.3f, b.size.y, 4);
		}

		[Fact]
		public void BarGraph_LightsTheValuesShareBetweenMinAndMax()
		{
			using (EdenSession s = Open()) {
				Assert.Equal(3, LitBars(s));
				s.gateway.Set(120, "string", "36 kWh");
				// 36 kWh is read for its number: 36 / 40 = 0.9, so 9 bars light.
				Assert.True(s.WaitFor(() => LitBars(s) == 9), LitBars(s).ToString());
			}
		}

		[Fact]
		public void InfoTextAndBarGraph_ReadTheGatewaysDecimalPointInACommaLocale()
		{
			using (EdenSession s = Open()) {
				CultureInfo culture = Thread.CurrentThread.CurrentCulture;
				Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
				try {
					s.gateway.Set(117, "string", "21.5 °C");
					s.gateway.Set(120, "string", "32.5 kWh");
					Assert.True(s.WaitFor(() => Text(s, "Outside") != "12.5" && LitBars(s) != 3));
					// The gateway still sends a point, so 21.5 must show with the comma, and 32.5
					// / 40 = 0.8125 lights 8 bars.
					Assert.Equal("21,5", Text(s, "Outside"));
					Assert.Equal(8, LitBars(s));
				} finally {
					// Restoring the culture keeps later tests on this thread out of it-IT.
					Thread.CurrentThread.CurrentCulture = culture;
				}
			}
		}
	}
}
