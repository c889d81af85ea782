/*
 * Builds framework widgets directly through their factories inside a running player that has no
 * gateway, then drives them with player commands such as click, drag and type. The assertions read
 * the drag coordinates as fractions of the target's bounds, x from the left and y from the top: in
 * the anchor test, "3 2" ends three widths right of the anchor's left edge and two heights below
 * its top. Most widgets are placed to the lower left, clear of the login dialog. The mesh test
 * needs no player and only checks geometry.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Eden.Tests
{
	// Framework widgets that eden_main never creates, made through their factories in the running player.
	// They are put in the free strip below the login dialog.
	public class FrameworkTests
	{
		/// <summary>
		/// Places a button of the given size at (x, y) and returns its item, which the tests use
		/// for layer, callbacks, gestures and dragging.
		/// </summary>
		static syvelinIGui3dItem Button(string name, float w, float h, float x = -1.1f, float y = -0.6f)
		{
			syvelinGui3dButton b = syvelinGui3dSystem.Create3dButton();
			b.name = name;
			b.transform.position = new Vector3(x, y, 0f);
			b.syvelinController.item.size = new Vector3(w, h, 0f);
			return b.syvelinController.item;
		}

		[Fact]
		public void List_DragOnItemsScrollsAndSpringsBack_ClickSelects()
		{
			using (var s = new EdenSession(withGateway: false, seedLogin: false)) {
				// The list and its three items are all made before ForceUpdate, so the layout is
				// computed once with all content present.
				syvelinGui3dList list = syvelinGui3dSystem.Create3dList(true);
				list.name = "list";
				list.transform.position = new Vector3(-1.3f, -0.55f, 0f);
				syvelinIGui3dListController lc = list.syvelinIGui3dListController;
				lc.size = new Vector3(0.6f, 0.3f, 0f);
				lc.scrollHorizontal = true;
				List<string> selected = new List<string>();
				lc.onSelectionChangeCallback += (n, l) => selected.Add(n.gameObject.name);
				for (int i = 0; i < 3; i++)
					lc.AddGui3dItem(Button("item" + i, 0.3f, 0.3f), new Vector3(i * 0.3f, 0f, 0f), new Vector3(0.3f, 0.3f, 0f));
				// Three 0.3-wide items fill 0.9 of a 0.6-wide list, so the content can scroll by
				// at most 0.3 to the left.
				lc.ForceUpdate();

				// the items cover the list: the drag starts on item1 and pulls past the end
				s.Do("drag item1 0.9 0.5 -1 0.5");
				// Dragging from 0.9 to -1 of item1's width moves the content about 1.9 × 0.3 =
				// 0.57, past the -0.3 limit, so it overshoots.
				Assert.True(lc.driver.transform.localPosition.x < -0.31f);
				// It then springs back to exactly -0.3. A drag selects nothing, which the empty
				// list checks next.
				Assert.True(s.WaitFor(() => Mathf.Abs(lc.driver.transform.localPosition.x + 0.3f) < 0.001f, 5));
				Assert.Empty(selected);

				s.Do("click item2");
				Assert.Equal(new[] { "item2" }, selected);
				// A selected item gets a cursor child.
				Assert.NotNull(s.Line("item2/cursor"));
			}
		}

		[Fact]
		public void List_LargerThanTheScreen_StillShowsAndSelects()
		{
			using (var s = new EdenSession(withGateway: false, seedLogin: false)) {
				syvelinGui3dList list = syvelinGui3dSystem.Create3dList(true);
				// A 6 × 6 list at (-3, 3) is larger than the visible area, and its single item
				// must still take a click.
				list.transform.position = new Vector3(-3f, 3f, 0f);
				syvelinIGui3dListController lc = list.syvelinIGui3dListController;
				lc.size = new Vector3(6f, 6f, 0f);
				List<string> selected = new List<string>();
				lc.onSelectionChangeCallback += (n, l) => selected.Add(n.gameObject.name);
				lc.AddGui3dItem(Button("whole", 6f, 6f), Vector3.zero, new Vector3(6f, 6f, 0f));
				lc.ForceUpdate();

				s.Do("click whole");
				Assert.Equal(new[] { "whole" }, selected);
			}
		}

		[Fact]
		public void TabList_TabClickShowsItsContent()
		{
			using (var s = new EdenSession(withGateway: false, seedLogin: false)) {
				syvelinGui3dTabList tabList = syvelinGui3dSystem.Create3dTabList();
				tabList.transform.position = new Vector3(-1.3f, -0.5f, 0f);
				syvelinIGui3dTabListController tc = tabList.syvelinIGui3dTabListController;
				tc.size = new Vector3(0.6f, 0.45f, 0f);
				tc.ForceUpdate();
				List<string> changes = new List<string>();
				// Each change is recorded as "current<old", using the names of the content
				// objects. The first change has no old tab, so it reads "content1<".
				tc.onTabChangeCallback += (sender, cur, old) => changes.Add(cur.gameObject.name + "<" + (old == null ? "" : old.gameObject.name));
				for (int i = 0; i < 2; i++) {
					syvelinIGui3dItem tab = Button("tab" + i, 2f, 1f);
					tc.AddGui3dItem(tab);
					syvelinGui3dBackground content = syvelinGui3dSystem.Create3dBackground();
					content.name = "content" + i;
					// Each tab gets its own background content, which must only be shown while
					// that tab is active.
					tc.AddGui3dItemToTab(content.syvelinController.item, tab);
				}

				s.Do("click tab1");
				Assert.NotNull(s.Line("content1"));
				s.Do("click tab0");
				Assert.NotNull(s.Line("content0"));
				// Switching to tab0 must hide content1, not only show content0.
				Assert.Null(s.Line("content1"));
				Assert.Equal(new[] { "content1<", "content0<content1" }, changes);
			}
		}

		[Fact]
		public void AnchorPoint_DragDrawsLineToPointer()
		{
			using (var s = new EdenSession(withGateway: false, seedLogin: false)) {
				syvelinGui3dNode node = syvelinGui3dSystem.Create3dNode();
				node.transform.position = new Vector3(-1.1f, -0.6f, 0f);
				node.syvelinController.item.size = new Vector3(0.4f, 0.3f, 0f);
				syvelinIGui3dAnchorPointController port = node.syvelinController.AddOutputPort("out0", Color.green);
				// One frame lets the port's bounds settle before they are read.
				s.player.Frames(1);
				Bounds anchor = port.item.bounds;
				// The node is 0.4 wide, and the port's left edge is expected 0.41 to the right of
				// the node's x position.
				Assert.Equal(-1.1f + 0.41f, anchor.min.x, 3);
				Bounds line = new Bounds();
				// The line exists only while dragging, so its bounds are captured inside the drag
				// callback.
				port.item.selectionCallbacks.onDragCallback += d => line = s.Find("line").GetComponent<LineRenderer>().bounds;

				s.Do("drag out0 0.5 0.5 3 2");
				Assert.Equal(anchor.center.x, line.min.x, 2);
				Assert.Equal(anchor.center.y, line.max.y, 2);
				// The line runs from the anchor's centre to the pointer. The end point 3 2 lies
				// three anchor widths right of the anchor's left edge and two heights below its
				// top.
				Assert.Equal(anchor.min.x + 3 * anchor.size.x, line.max.x, 2);
				Assert.Equal(anchor.max.y - 2 * anchor.size.y, line.min.y, 2);
				// When the drag ends, the line is removed.
				Assert.Null(s.Line("line"));
			}
		}

		[Fact]
		public void PerspectiveCamera_DragOrbitsAndDoubleTapResets()
		{
			using (var s = new EdenSession(withGateway: false, seedLogin: false)) {
				// under the GUI: the GUI's own backdrop must not take the 3D view's input, its buttons still do
				syvelinGui3dPerspectiveCamera cam = syvelinGui3dSystem.Create3dPerspectiveCamera();
				const string bg = "syvelinGui3dPerspectiveCameraBackground";
				int ends = 0;
				// Counts manipulation ends, to show that the later button click does not start a
				// camera manipulation.
				cam.syvelinManipulator.onEndCallback += () => ends++;
				s.Do("drag " + bg + " 0.1 0.5 0.1 0.8");
				// Dragging the backdrop from y 0.5 to 0.8 must move the camera above y = 1.
				Assert.True(cam.transform.position.y > 1f);
				int clicks = 0;
				Button("overView", 0.2f, 0.2f).selectionCallbacks.onClickedCallback += d => clicks++;
				s.Do("click overView");
				Assert.Equal(1, clicks);
				// Still one end: the click went to the GUI button and not to the camera.
				Assert.Equal(1, ends);
				List<int> taps = new List<int>();
				cam.syvelinManipulator.onTapCallback += n => taps.Add(n);
				// Lets time pass before the two clicks that are expected to reset the pose. The
				// tap list only feeds the failure message.
				s.Do("wait 0.6");
				s.Do("click " + bg);
				s.Do("click " + bg);
				Assert.True(s.WaitFor(() => (cam.transform.position - cam.syvelinManipulator.resetPosePosition).magnitude < 0.05f, 3), string.Join(",", taps) + " " + cam.transform.position);
			}
		}

		[Fact]
		public void SelectionManager_PressOnAnotherObjectReportsLostFocusOnce()
		{
			using (var s = new EdenSession(withGateway: false, seedLogin: false)) {
				Button("first", 0.2f, 0.2f);
				Button("second", 0.2f, 0.2f, -0.8f);
				s.Do("click first");
				List<syvelinSelectionManager.EState> states = new List<syvelinSelectionManager.EState>();
				// Subscribed after the first click, so only the events of the second click are
				// recorded.
				syvelinGui3dSystem.mainSelectionManager.onSelectionManageCallBack += d => states.Add(d.eState);
				s.Do("click second");
				// Pressing another object must report LostFocus for the old one before Down. The
				// third state must not be a second Down.
				Assert.Equal(syvelinSelectionManager.EState.LostFocus, states[0]);
				Assert.Equal(syvelinSelectionManager.EState.Down, states[1]);
				Assert.NotEqual(syvelinSelectionManager.EState.Down, states[2]);
			}
		}

		[Fact]
		public void Text_CursorStaysOnTheEditedFieldWhenAnotherIsUpdated()
		{
			// the cursor is shared by the process's text fields: this run's login dialog makes its own, as a fresh start does
			typeof(syvelinGui3dTextController).GetField("_cursor", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			using (var s = new EdenSession(withGateway: false, seedLogin: false)) {
				// The host field is edited with typed text that is not committed.
				s.Do("click _txtHostValue");
				s.Do("type abc");
				syvelinIGui3dTextController password = s.Find("_txtPasswordValue").GetComponent<syvelinGui3dText>().syvelinController;
				password.text.text = "secret";
				// Updating another field's text must leave the shared cursor at the host field's
				// height.
				password.Update();
				Assert.Equal(s.Find("_txtHostValue").transform.position.y, s.Find("text_cursor").transform.position.y, 3);
			}
		}

		[Fact]
		public void Animator_MovesTransformToEndPoint()
		{
			using (var s = new EdenSession(withGateway: false, seedLogin: false)) {
				syvelinAnimator animator = new GameObject("animated").AddComponent<syvelinAnimator>();
				syvelinIAnimatorPosition a = animator.syvelinIAnimatorPosition;
				a.transform = animator.transform;
				a.end = new Vector3(1f, 2f, 3f);
				// Moves from the origin to (1, 2, 3) over 0.3 s.
				a.duration = 0.3f;
				bool ended = false;
				a.onEndCallback += x => ended = true;
				a.Start();
				// After two frames the object is partway: x is above 0 but not yet at 1.
				s.player.Frames(2);
				Assert.True(animator.transform.position.x > 0f && animator.transform.position.x < 0.99f);
				Assert.True(s.WaitFor(() => ended, 3));
				// When the end callback fires, the position must be within 0.01 of the end point.
				Assert.True((animator.transform.position - a.end).magnitude < 0.01f);
			}
		}

		[Fact]
		public void Item_SwipeIsRecognised_DraggableFollowsPointer()
		{
			using (var s = new EdenSession(withGateway: false, seedLogin: false)) {
				syvelinIGui3dItem item = Button("pad", 0.3f, 0.3f);
				List<syvelinGestureCallbacks.EGesture> gestures = new List<syvelinGestureCallbacks.EGesture>();
				// Only with isGesturable set does the item report swipes. A left-to-right drag
				// gives Right, and a top-to-bottom drag in y gives Up.
				item.isGesturable = true;
				item.onGestureCallback += (sender, g) => gestures.Add(g);
				s.Do("drag pad 0.1 0.5 0.9 0.5");
				s.Do("drag pad 0.5 0.9 0.5 0.1");
				Assert.Equal(new[] { syvelinGestureCallbacks.EGesture.Right, syvelinGestureCallbacks.EGesture.Up }, gestures.ToArray());

				item.isDraggable = true;
				// A drag of one full width moves the 0.3-wide pad by 0.3: x goes from -1.1 to
				// -0.8, and y stays at -0.6.
				s.Do("drag pad 0.5 0.5 1.5 0.5");
				Assert.Equal(-1.1f + 0.3f, item.transform.position.x, 3);
				Assert.Equal(-0.6f, item.transform.position.y, 3);
			}
		}

		[Fact]
		public void GuiViewport_ClickReachesItsItem_QuadsKeepTheirColours()
		{
			using (var s = new EdenSession(withGateway: false, seedLogin: false)) {
				syvelinGuiViewport viewport = syvelinBuilder.BuildGuiViewport(20, 2);
				syvelinIGui3dItem item = Button("inViewport", 0.2f, 0.2f, -0.5f);
				// The item's layer matches the one given to BuildGuiViewport, so only the
				// viewport's selection reaches it.
				item.layer = 20;
				viewport.syvelinUpdateViewport(item.bounds.min, item.bounds.max, -10f);
				// The click below must reach the item through this registered viewport.
				syvelinGui3dSystem.mainSelectionManager.syvelinRegisterViewport(viewport);
				int clicks = 0;
				item.selectionCallbacks.onClickedCallback += d => clicks++;
				s.Do("click inViewport");
				Assert.Equal(1, clicks);
				// a region that covers the whole screen shows the whole screen
				viewport.syvelinUpdateViewport(new Vector3(-5f, -5f, 0f), new Vector3(5f, 5f, 0f), -10f);
				s.Do("click inViewport");
				Assert.Equal(2, clicks);

				syvelinBuilder.BuildQuad(0.2f, 0.2f, Color.red).name = "red";
				// Building a second quad in another colour must not change the first quad's shared
				// material colour.
				syvelinBuilder.BuildQuad(0.2f, 0.2f, Color.blue).name = "blue";
				Assert.Equal(Color.red, s.Find("red").renderer.sharedMaterial.color);
			}
		}

		[Fact]
		public void RoundedQuadMesh_TriangulatesTheWholeOutlineFacingTheCamera()
		{
			// A 1 × 0.5 quad with radius-0.1 corners, each corner 4 segments, made without a
			// player.
			Mesh m = syvelinFactory.CreateRoundedQuadMesh(1f, 0.5f, 0.1f, 4);
			Vector3[] v = m.vertices;
			int[] t = m.triangles;
			float area = 0f;
			for (int i = 0; i < t.Length; i += 3)
				area += Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]).z * 0.5f;
			// clockwise seen from -z; each corner is a quarter circle of 4 chords
			Assert.Equal(v.Length - 2, t.Length / 3);
			// For n outline vertices there are n − 2 triangles. The area is the rectangle, 0.5,
			// minus four r² corner squares (0.04), plus four fans of four triangles of
			// ½·r²·sin(π/8) each. That gives 0.46 + 0.08·sin(π/8) ≈ 0.4906, negative because the
			// winding is clockwise.
			Assert.Equal(-(0.5f - 4 * 0.01f + 4 * 2 * 0.01f * Mathf.Sin(Mathf.PI / 8)), area, 4);
		}
	}
}
