/*
 * Exercises the small reusable components and helpers one at a time. Each test builds its own
 * GameObjects and sets components up through TestFiles.Make with named field values, then checks
 * only what can be observed from outside. The constructor resets Engine, and xUnit creates a new
 * instance for every test, so no frames, scene objects or pending work carry over between tests.
 * Positions are compared through Near, which allows float error in transform maths without failing
 * a test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Priralio.Utility;
using Priralio.VBook;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Priralio.Tests
{
    public class UtilityTests
    {
        public UtilityTests()
        {
            Engine.Reset();
        }

        /// <summary>
        /// Sets the world position first and then parents the object; a null parent leaves it at
        /// the scene root.
        /// </summary>
        private static GameObject At(float x, float y, float z, Transform parent = null)
        {
            var gameObject = new GameObject();
            gameObject.transform.position = new Vector3(x, y, z);
            gameObject.transform.SetParent(parent);
            return gameObject;
        }

        /// <summary>
        /// Compares the length of the difference vector, so error on all three axes counts
        /// together; on failure the message shows both vectors.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 1e-3f, $"expected {expected}, got {actual}");
        }

        [Fact]
        public void ObservableRaisesOnlyOnChange()
        {
            // The constructor's listener sees each raise. Set(1) equals the initial 1 and raises
            // nothing. Assigning Value raises 2, and Invoke raises the current 2 again without any
            // change. Set(3) reaches both listeners. After the removal, Set(4) reaches only seen,
            // which gives 2, 2, 3, 4 and a single extra call.
            var seen = new List<int>();
            var observable = new Observable<int>(1, seen.Add);
            observable.Set(1);
            observable.Value = 2;
            observable.Invoke();
            int extraCalls = 0;
            Action<int> extra = _ => extraCalls++;
            observable.AddListener(extra);
            observable.Set(3);
            observable.RemoveListener(extra);
            observable.Set(4);
            // The implicit conversion yields the current value, here 4.
            int value = observable;
            Assert.Equal(new[] { 2, 2, 3, 4 }, seen);
            Assert.Equal((1, 4), (extraCalls, value));

            // After Dispose the value is back to the default 0, and a later Set reaches no
            // listener, so seen keeps its four entries.
            observable.Dispose();
            Assert.Equal(0, observable.Value);
            observable.Set(5);
            Assert.Equal(4, seen.Count);
        }

        [Fact]
        public void QueueManagerKeepsTheNewestDistinctObjectsWhileEnabled()
        {
            var events = ScriptableObject.CreateInstance<GameObjectEventSO>();
            // With capacity two, the events a, a, b, c add a only once. Then b fills the queue,
            // and c pushes out a as the oldest, which leaves b followed by c.
            var manager = TestFiles.Make<GameObjectQueueManager>("maxGameObjects", 2, "gameObjectEventSO", events);
            GameObject a = new GameObject(), b = new GameObject(), c = new GameObject();
            foreach (GameObject gameObject in new[] { a, a, b, c })
            {
                events.RaiseEvent(gameObject);
            }
            Assert.Same(b, manager.RemoveFirstGameObject());
            Assert.Same(c, manager.RemoveFirstGameObject());
            // An empty queue returns null rather than throwing.
            Assert.Null(manager.RemoveFirstGameObject());

            // A disabled manager no longer takes events, so raising a leaves the queue empty.
            manager.gameObject.SetActive(false);
            events.RaiseEvent(a);
            Assert.Null(manager.RemoveFirstGameObject());
        }

        [Fact]
        public void GridHoldsTheRequestedCountRowByRowOnTheXZPlane()
        {
            // Five cells fit a 2 by 3 grid, seven need 3 by 3, and zero gives an empty grid.
            Assert.Equal((2, 3), GridFormatter.GetOptimalGrid(5));
            Assert.Equal((3, 3), GridFormatter.GetOptimalGrid(7));
            Assert.Equal((0, 0), GridFormatter.GetOptimalGrid(0));

            var grid = TestFiles.Make<GridInstantiator>();
            // The positions show three cells per row starting at (1,0,1) with spacing 1. Index 2
            // is column 2 of row 0, so x = 1 + 2 = 3. Index 4 is column 1 of row 1, so x = 2 and z
            // = 1 + 1 = 2.
            GameObject[] cells = grid.GenerateGrid(new GameObject("cell"), 5, new Vector3(1, 0, 1), 1f);
            Assert.Equal(5, grid.transform.childCount);
            Near(new Vector3(3, 0, 1), cells[2].transform.position);
            Near(new Vector3(2, 0, 2), cells[4].transform.position);
        }

        [Fact]
        public void SpacingPlacesALineAlongX()
        {
            var line = TestFiles.Make<SpacingInstantiator>();
            // Items step only along x from (0,1,0), so item 2 lands at x = 0 + 2 × 2 = 4 with y
            // unchanged.
            GameObject[] items = line.GenerateInstancesWithSpacing(new GameObject("item"), 3, new Vector3(0, 1, 0), 2f);
            Assert.Equal(3, line.transform.childCount);
            Near(new Vector3(4, 1, 0), items[2].transform.position);
        }

        [Fact]
        public void PlacerPairsUpToTheShorterListAndWarnsOnAnEmptyOne()
        {
            var placer = TestFiles.Make<GameObjectPlacer>();
            // There are three objects but only two positions, and pairs are made by index. Object
            // 1 goes to the second position at x = 2, and object 2 stays at the origin.
            GameObject[] objects = { At(0, 0, 0), At(0, 0, 0), At(0, 0, 0) };
            placer.objectsToPlace = objects.ToList();
            placer.positionsList = new List<Transform> { At(1, 0, 0).transform, At(2, 0, 0).transform };
            placer.PlaceObjects();
            Near(new Vector3(2, 0, 0), objects[1].transform.position);
            Near(Vector3.zero, objects[2].transform.position);

            // The warning goes to standard error, which is captured here so its text can be
            // checked.
            var log = new StringWriter();
            Console.SetError(log);
            placer.positionsList.Clear();
            // Object 0 was moved to x = 1 above; putting it back at the origin shows that an empty
            // position list moves nothing.
            objects[0].transform.position = Vector3.zero;
            placer.PlaceObjects();
            Assert.Contains("Warning:", log.ToString());
            Near(Vector3.zero, objects[0].transform.position);
        }

        [Fact]
        public void TogglerFlipsEachObjectOnItsOwn()
        {
            GameObject on = new GameObject(), off = new GameObject();
            // One object starts active and one inactive. A single shared flag would set both the
            // same way, but each is inverted from its own state.
            off.SetActive(false);
            TestFiles.Make<GameObjectToggler>("gameObjects", new[] { on, off }).ToggleGameObjects();
            Assert.Equal((false, true), (on.activeSelf, off.activeSelf));
        }

        [Fact]
        public void LayerConditionTestsTheObjectsLayerAgainstTheMask()
        {
            // The mask has only bit 5 set (value 32), so an object on layer 5 passes and one on
            // layer 3 fails.
            var condition = TestFiles.Make<LayerCondition>("layerMask", (LayerMask)(1 << 5));
            Assert.True(condition.EvaluateCondition(new GameObject { layer = 5 }));
            Assert.False(condition.EvaluateCondition(new GameObject { layer = 3 }));
        }

        [Fact]
        public void ImageToggleSwapsSpritesAndRemembersItsState()
        {
            var toggle = TestFiles.Make<ImageToggle>();
            toggle.image = toggle.gameObject.AddComponent<Image>();
            toggle.initial = new Sprite();
            toggle.active = new Sprite();
            toggle.ToggleImage();
            Assert.Equal((toggle.active, true), (toggle.image.sprite, toggle.IsActive()));
            toggle.ToggleImage();
            Assert.Equal((toggle.initial, false), (toggle.image.sprite, toggle.IsActive()));
            // SetActiveToggle marks the state active. ResetToggle then restores the initial sprite
            // but leaves that state as it is, as the next check shows; only SetInitialToggle
            // clears it.
            toggle.SetActiveToggle();
            toggle.ResetToggle();
            Assert.Equal((toggle.initial, true), (toggle.image.sprite, toggle.IsActive()));
            toggle.SetInitialToggle();
            Assert.False(toggle.IsActive());
        }

        [Fact]
        public void RotatorTurnsBySpeedTimesStepEachFixedFrameWhileRotating()
        {
            var element = new GameObject();
            var rotator = TestFiles.Make<Rotator>("rotationSpeed", 90f, "rotationAxis", Vector3.up, "elementToRotate", element.transform);
            // A frame before SetIsRotating leaves the element unturned.
            Engine.Frame();
            Near(Vector3.forward, element.transform.rotation * Vector3.forward);
            rotator.SetIsRotating(true);
            for (int i = 0; i < 10; i++)
            {
                Engine.Frame();
            }
            Assert.True(rotator.IsRotating());
            // Ten frames give 18°, which is 1.8° per frame, matching 90°/s times a 0.02 s step.
            // Forward turned 18° about up is (sin 18°, 0, cos 18°).
            float angle = 18 * MathF.PI / 180;
            Near(new Vector3(MathF.Sin(angle), 0, MathF.Cos(angle)), element.transform.rotation * Vector3.forward);
            // ResetRotation returns the element to its unrotated forward.
            rotator.ResetRotation();
            Near(Vector3.forward, element.transform.rotation * Vector3.forward);
        }

        [Fact]
        public void MoverMovesToTheMarkersCurrentAndAwakePoses()
        {
            GameObject marker = At(1, 2, 3), moved = At(0, 0, 0);
            // Mover records the marker's pose on Awake, while the marker is still at (1,2,3) with
            // no rotation; the marker is moved and turned only afterwards.
            var mover = TestFiles.Make<Mover>("positionToMove", marker.transform, "objectToMove", moved.transform);
            marker.transform.position = new Vector3(4, 5, 6);
            marker.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
            mover.MoveToObjectCurrentPosition();
            Near(new Vector3(4, 5, 6), moved.transform.position);
            // A 90° turn about up sends forward to +x.
            Near(new Vector3(1, 0, 0), moved.transform.rotation * Vector3.forward);
            // The pose recorded on Awake is replayed rather than the marker's current one, and the
            // marker itself stays where it was moved.
            mover.MoveToAwakePosition();
            Near(new Vector3(1, 2, 3), moved.transform.position);
            Near(Vector3.forward, moved.transform.rotation * Vector3.forward);
            Near(new Vector3(4, 5, 6), marker.transform.position);
        }

        [Fact]
        public void BuildVersionIsComparedPartByPartAndShown()
        {
            // Parsing the running version lets the test build versions one major step either side
            // of it.
            var running = new Version(Application.version);
            var checker = new BuildVersionChecker();
            Assert.True(checker.IsSameVersion(Application.version));
            // With the second argument true, a version one major step lower with minor 99 is
            // accepted. Without it, one major step higher is rejected.
            Assert.True(checker.IsSameVersion($"{running.Major - 1}.99", true));
            Assert.False(checker.IsSameVersion($"{running.Major + 1}.0"));
            // A single part, a non-numeric part and a part too large for an int are each rejected,
            // even with the flag.
            Assert.False(checker.IsSameVersion("1", true));
            Assert.False(checker.IsSameVersion("1.a", true));
            Assert.False(checker.IsSameVersion("1.99999999999", true));

            var text = new GameObject().AddComponent<TMP_Text>();
            TestFiles.Make<BuildVersionVisualizer>("version", text);
            // The label is filled after a frame, not when the component is made.
            Engine.Frame();
            Assert.Equal("Version " + Application.version, text.text);
        }

        [Fact]
        public void CanvasGetsTheMainCameraOnAwake()
        {
            // The camera is found by the MainCamera tag and assigned when the initializer wakes,
            // so the canvas already has it when Make returns.
            var camera = new GameObject { tag = "MainCamera" }.AddComponent<Camera>();
            var canvas = new GameObject().AddComponent<Canvas>();
            TestFiles.Make<MainCameraCanvasInitializer>("canvas", canvas);
            Assert.Same(camera, canvas.worldCamera);
        }

        [Fact]
        public void TransformAndGameObjectExtensionsActOnDirectChildren()
        {
            GameObject parent = At(0, 0, 0);
            GameObject child = At(0, 0, 0, parent.transform);
            At(0, 0, 0, child.transform);
            At(0, 0, 0, parent.transform);
            // Only direct children count: the grandchild under child is not among the two.
            Assert.Equal(2, parent.transform.Children().Count());
            parent.transform.DisableChildren();
            Assert.False(child.activeSelf);
            parent.transform.EnableChildren();
            Assert.True(child.activeSelf);
            // Destroyed Unity objects compare equal to null. So OrNull returns null for the
            // child's Transform here, and for the child itself below.
            parent.DestroyChildren();
            Assert.Equal(0, parent.transform.childCount);
            Assert.Null(child.GetComponent<Transform>().OrNull());

            Rotator first = parent.GetOrAdd<Rotator>();
            // The second call finds the component added by the first instead of adding another.
            Assert.Same(first, parent.GetOrAdd<Rotator>());
            Assert.Null(child.OrNull());
            Assert.Same(parent, parent.OrNull());
        }

        [Fact]
        public void ValueAndFileHelpersFollowTheirRules()
        {
            // With replaces just the named components, while Add offsets them.
            Near(new Vector3(1, 5, 3), new Vector3(1, 2, 3).With(y: 5));
            Near(new Vector3(2, 2, 4), new Vector3(1, 2, 3).Add(x: 1, z: 1));

            // Only absolute addresses with a host pass. A bare file name, an empty string and a
            // scheme with no host all fail.
            Assert.True(UriValidator.IsUrlValid("http://127.0.0.1/sky.jpg"));
            Assert.False(UriValidator.IsUrlValid("sky.jpg"));
            Assert.False(UriValidator.IsUrlValid(""));
            Assert.False(UriValidator.IsUrlValid("http://"));

            // The extension match ignores case. A name without an extension, or an empty list of
            // formats, never matches.
            Assert.True(FileFormatValidator.IsFileFormat("scene.JPG", new[] { ".png", ".jpg" }));
            Assert.False(FileFormatValidator.IsFileFormat("scene", new[] { ".jpg" }));
            Assert.False(FileFormatValidator.IsFileFormat("scene.jpg", new string[0]));

            string file = Path.Combine(TestFiles.NewFolder(), "data.bin");
            byte[] bytes = new byte[10000];
            // A fixed seed gives the same bytes on every run. Below, a missing file gives null
            // rather than an exception.
            new Random(1).NextBytes(bytes);
            File.WriteAllBytes(file, bytes);
            Assert.Equal(bytes, FileReader.GetBytesFromFile(file));
            Assert.Null(FileReader.GetBytesFromFile(file + ".missing"));
        }

        [Fact]
        public void PointerEnterAndExitInvokeTheirEvents()
        {
            var entered = new UnityEvent();
            var exited = new UnityEvent();
            var calls = new List<string>();
            entered.AddListener(() => calls.Add("enter"));
            exited.AddListener(() => calls.Add("exit"));
            // The events are set by name into the component's fields. Null event data is enough
            // here, since only the events are invoked, and they fire in call order.
            var pointer = TestFiles.Make<PointerHandler>("_onPointerEnter", entered, "_onPointerExit", exited);
            pointer.OnPointerEnter(null);
            pointer.OnPointerExit(null);
            Assert.Equal(new[] { "enter", "exit" }, calls);
        }
    }
}
