/*
 * Drives UI, camera and pool parts through their public calls and checks the resulting state,
 * using objects built in code the way a scene would hold them. Most tests start from
 * GameTests.Start and advance time with the host's Wait or Frame between calls, so each check
 * depends on the delays before it. Add builds bare UI objects, and Flow with Cell sets up flow
 * layouts and reads where cells land. Pooled stands in for pooled items and records every instance
 * its Generate makes.
 */
using System.Collections.Generic;
using System.Linq;
using FenvotiaPool;
using GGJ21.Example;
using GGJ21.Game.UI;
using UITools;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;
using static GGJ21.Game.UI.PanelTransitions.TypeTransitions;

namespace GGJ21.Tests
{
    /// <summary>
    /// The parts the game never calls on its own, driven by their public calls on objects built as
    /// a scene would hold them.
    /// </summary>
    public class PartsTests
    {
        /// <summary>
        /// The object is created with a RectTransform so UI components get one. SetParent passes
        /// false so local position and scale are kept rather than the world pose, and a null parent
        /// leaves the object at the root.
        /// </summary>
        private static T Add<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        [Fact]
        public void MenuDirector_HidesMenuShowsGame()
        {
            var menu = GameTests.Start().menu;
            Assert.False(menu.panelMenu.gameObject.activeSelf);
            Assert.Equal(0, menu.panelMenu.panel.alpha, 3);
            Assert.True(menu.panelGame.gameObject.activeSelf);
            Assert.Equal(1, menu.panelGame.panel.alpha, 3);
        }

        [Fact]
        public void PanelTransitions_ShowAndHideByType()
        {
            var host = GameTests.Start();
            var panel = host.menu.panelMenu;
            // Fade only lasts about half a second: alpha starts at 0 on Show and reaches 1 after
            // 0.6 s.
            panel.typeOpen = Fade;
            panel.Show();
            Assert.Equal(0, panel.panel.alpha);
            host.Wait(0.6f);
            Assert.Equal(1, panel.panel.alpha, 3);

            panel.typeClose = Fade;
            panel.Hide();
            Assert.False(panel.isShowing);
            // After 0.55 s the fade out is done but the panel is still active; it is switched off
            // only after the further 0.1 s wait.
            host.Wait(0.55f);
            Assert.Equal(0, panel.panel.alpha, 3);
            Assert.True(panel.gameObject.activeSelf);
            host.Wait(0.1f);
            Assert.False(panel.gameObject.activeSelf);

            panel.Show();
            host.Wait(0.6f);
            // Shown again while the fade out runs: the panel stays up.
            panel.Hide();
            host.Wait(0.3f);
            panel.Show();
            host.Wait(0.6f);
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal(1, panel.panel.alpha, 3);
            // Passing true hides at once, with no wait: alpha drops to 0 and the object is
            // switched off in the same call.
            panel.Hide(true);
            Assert.Equal(0, panel.panel.alpha);
            Assert.False(panel.gameObject.activeSelf);

            // Punch opens with full alpha by 0.3 s, and by 0.6 s its scale has settled back to 1;
            // closing by Punch switches the object off at once.
            panel.typeOpen = Punch;
            panel.Show();
            host.Wait(0.3f);
            Assert.Equal(1, panel.panel.alpha, 3);
            host.Wait(0.3f);
            Assert.Equal(1, panel.transform.localScale.x, 3);
            panel.typeClose = Punch;
            panel.Hide();
            Assert.False(panel.gameObject.activeSelf);

            panel.typeOpen = None;
            panel.typeClose = None;
            // With no transition set, ShowWithHide(1) shows the panel and switches it off again
            // after one second.
            panel.ShowWithHide(1);
            Assert.True(panel.gameObject.activeSelf);
            host.Wait(1);
            Assert.False(panel.gameObject.activeSelf);
        }

        [Fact]
        public void Notifications_ToastRisesAndNotificationHolds()
        {
            var host = GameTests.Start();
            var panel = Add<PanelNotifications>("Notifications");
            panel.notification = Add<CanvasGroup>("Notification", panel.transform);
            panel.notificationText = Add<Text>("Text", panel.notification.transform);
            panel.notificationPos = (RectTransform) Add<Image>("Pos", panel.transform).transform;
            // The toast's start x of 30 comes from this marker, as the check after ShowToast
            // shows.
            panel.notificationPos.localPosition = new Vector3(30, 0, 0);

            panel.ShowToast("Hello", 20);
            Assert.Equal("Hello", panel.notificationText.text);
            Assert.Equal(30, panel.notification.transform.localPosition.x);
            // Timeline of the toast: full alpha by 0.5 s, gone by 1.1 s, and by 2.8 s it has risen
            // to y 170 and been switched off.
            host.Wait(0.5f);
            Assert.Equal(1, panel.notification.alpha, 2);
            host.Wait(0.6f);
            Assert.Equal(0, panel.notification.alpha, 2);
            host.Wait(1.7f);
            Assert.Equal(170, panel.notification.transform.localPosition.y, 1);
            Assert.False(panel.notification.gameObject.activeSelf);

            // Unlike the toast, a notification stays active after fading out to alpha 0 at about
            // 2.1 s.
            panel.ShowNotification("Stay", 1);
            host.Wait(1.3f);
            Assert.Equal(1, panel.notification.alpha, 2);
            host.Wait(0.8f);
            Assert.Equal(0, panel.notification.alpha, 2);
            Assert.True(panel.notification.gameObject.activeSelf);
        }

        [Fact]
        public void FlexibleUIText_TakesItsTypesSkin()
        {
            var host = GameTests.Start();
            var text = host.menu.panelDialog.characterText;
            Assert.Equal(32, text.fontSize);
            Assert.Equal(FontStyle.Bold, text.fontStyle);
            Assert.Equal(0.8f, text.color.b, 3);
            Assert.Equal("UI/Default", text.material.shader.name);

            var plain = Add<FlexibleUIText>("Plain");
            // With the None type, a frame later the Text still has no material assigned.
            plain.textTypes = FlexibleUIData.TEXT_TYPES.None;
            host.Frame();
            Assert.Null(plain.GetComponent<Text>().material);
        }

        /// <summary>
        /// Every cell is 100 by 40 with 10 spacing. Positions are read only after two frames have
        /// passed.
        /// </summary>
        private static AutoFlowLayout Flow(Host host, int children, Vector2 size, TextAnchor alignment, AutoFlowLayout.Axis axis)
        {
            var flow = Add<AutoFlowLayout>("Flow");
            ((RectTransform) flow.transform).sizeDelta = size;
            flow.cellSize = new Vector2(100, 40);
            flow.spacing = new Vector2(10, 10);
            flow.childAlignment = alignment;
            flow.startAxis = axis;
            for (var i = 0; i < children; i++) Add<LayoutElement>("Cell" + i, flow.transform);
            host.Frame();
            host.Frame();
            return flow;
        }

        private static Vector3 Cell(AutoFlowLayout flow, int i) => flow.transform.GetChild(i).localPosition;

        [Fact]
        public void AutoFlowLayout_WrapsRowsWithAlignment()
        {
            var host = GameTests.Start();
            var left = Flow(host, 5, new Vector2(400, 300), TextAnchor.UpperLeft, AutoFlowLayout.Axis.Horizontal);
            // Three cells fit a 400 wide row (3 x 100 + 2 x 10 = 320; a fourth would need 430).
            // Left edge -200 gives centres -150, -40, 70, then the fourth cell wraps back to -150.
            // Rows start at the top 150, so y is 150 - 20 = 130, then 130 - 50 = 80.
            Assert.Equal(new[] {-150f, -40, 70, -150, -40}, new[] {0, 1, 2, 3, 4}.Select(i => Cell(left, i).x));
            Assert.Equal(new[] {130f, 130, 130, 80, 80}, new[] {0, 1, 2, 3, 4}.Select(i => Cell(left, i).y));
            Assert.Equal(new Vector2(100, 40).x, ((RectTransform) left.transform.GetChild(4)).sizeDelta.x);

            var centre = Flow(host, 5, new Vector2(400, 300), TextAnchor.MiddleCenter, AutoFlowLayout.Axis.Horizontal);
            // Centred, the first row spans 320, so it starts at -160 and centres are -110, 0, 110.
            // The second row spans 210, giving -55 and 55. The two rows are 90 high, so y is 45 -
            // 20 = 25 and -25.
            Assert.Equal(new[] {-110f, 0, 110, -55, 55}, new[] {0, 1, 2, 3, 4}.Select(i => Cell(centre, i).x));
            Assert.Equal(new[] {25f, -25}, new[] {0, 3}.Select(i => Cell(centre, i).y));

            var expanded = Add<AutoFlowLayout>("Expanded");
            ((RectTransform) expanded.transform).sizeDelta = new Vector2(400, 300);
            expanded.spacing = new Vector2(10, 10);
            expanded.expandChilds = true;
            for (var i = 0; i < 4; i++) Add<LayoutElement>("Cell" + i, expanded.transform);
            host.Frame();
            // Expected cell size fits a 2 by 2 grid: (400 - 10) / 2 = 195 wide and (300 - 10) / 2
            // = 145 high.
            Assert.Equal(195, expanded.cellSize.x, 3);
            Assert.Equal(145, expanded.cellSize.y, 3);
        }

        [Fact]
        public void AutoFlowLayout_WrapsColumns()
        {
            var flow = Flow(GameTests.Start(), 3, new Vector2(300, 100), TextAnchor.UpperLeft, AutoFlowLayout.Axis.Vertical);
            // Two cells fit a 100 high column (2 x 40 + 10 = 90), so the third starts a new
            // column. x is -150 + 50 = -100 for the first column and -100 + 110 = 10 for the
            // second; y is 50 - 20 = 30, then 30 - 50 = -20.
            Assert.Equal(new[] {-100f, -100, 10}, new[] {0, 1, 2}.Select(i => Cell(flow, i).x));
            Assert.Equal(new[] {30f, -20, 30}, new[] {0, 1, 2}.Select(i => Cell(flow, i).y));
        }

        [Fact]
        public void CameraDirection_FlattensOntoTheGround()
        {
            var cameras = GameTests.Start().director.cameraManager;
            // The 30 degree pitch must vanish from the result. Only the 45 degree yaw remains,
            // giving forward (0.7071, 0, 0.7071) and right (0.7071, 0, -0.7071).
            cameras.mainCamera.transform.rotation = Quaternion.Euler(30, 45, 0);
            cameras.CameraDirection(out var forward, out var right);
            Assert.Equal(new[] {0.7071f, 0, 0.7071f}, new[] {forward.x, forward.y, forward.z}.Select(v => (float) System.Math.Round(v, 4)));
            Assert.Equal(new[] {0.7071f, 0, -0.7071f}, new[] {right.x, right.y, right.z}.Select(v => (float) System.Math.Round(v, 4)));
        }

        private class Pooled : IPooleableObject
        {
            private readonly List<Pooled> _made;
            public bool destroyed;

            public Pooled(List<Pooled> made) => _made = made;

            public IPooleableObject Generate()
            {
                // Each new item shares the same list, so the test can count and inspect every
                // instance the pool made. The prototype passed to the pool is not in it.
                var made = new Pooled(_made);
                _made.Add(made);
                return made;
            }

            public void DestroyObject() => destroyed = true;
        }

        [Fact]
        public void Pool_GrowsShrinksAndReuses()
        {
            var made = new List<Pooled>();
            var pool = new Pool<Pooled>(new Pooled(made));
            pool.SetSize(3);
            Assert.Equal(3, made.Count);

            var taken = pool.Take();
            // Shrinking to 1 destroys both free items and keeps the one in use, which is then the
            // only used object.
            pool.SetSize(1);
            Assert.Equal(2, made.FindAll(p => p.destroyed).Count);
            Assert.False(taken.destroyed);
            Assert.Equal(new[] {taken}, pool.GetUsedObjects());

            // No free item is left, so Take generates a fourth. Releasing it and taking again
            // gives the same instance back without making a new one.
            var second = pool.Take();
            Assert.Equal(4, made.Count);
            pool.Release(second);
            Assert.Same(second, pool.Take());
            Assert.Equal(4, made.Count);
        }
    }
}
