/*
 * Builds a console version of the VBook scene and lets a host drive it with typed commands. The
 * constructor resets the engine and creates the shared assets: the book model, the current scene,
 * the VBO path variable and the input manager. It then creates every GameObject inactive and wires
 * each component's serialized fields to those assets and views. Only after that does it activate
 * the top-level objects and run frames, so Awake, OnEnable and Start see complete references.
 * Execute calls a public method on a component found by type name, runs frames until the async
 * work it began has settled, and returns Screen, a text dump of what the components wrote into the
 * views.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Priralio.LocalPlayerMovement;
using Priralio.Utility;
using Priralio.VBook.InfoPoint;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Priralio.VBook.Player
{
    /// <summary>
    /// The VBook scene as Unity would load it: the SO assets, the GameObjects with the VBook
    /// components and their views, and the serialized references between them. Execute runs one
    /// typed command on it, as a button or the scene's state graph would.
    /// </summary>
    public class VBookPlayerScene
    {
        /// <summary>
        /// Every object made through Add, in creation order, including the never-activated prefab
        /// holder and its children. Find and the final activation loop both walk this list.
        /// </summary>
        private readonly List<GameObject> sceneObjects = new List<GameObject>();
        /// <summary>
        /// The same map is handed to the PlayerInputManagerSO below, so Screen can report whether
        /// enabling or disabling locomotion took effect.
        /// </summary>
        private readonly InputActionMap locomotionActions = new InputActionMap();
        private readonly TMP_Text vbookTitle, sceneTitle, sceneIndex, sceneText;
        private readonly ScrollRect scrollRect;
        private readonly Canvas textCanvas;
        private readonly Renderer panorama;
        private readonly Rotator rotator;
        private readonly AudioSource audiobookSource, musicSource;
        private readonly Transform infoPoints;
        private readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
        /// <summary>
        /// Only the four toggle buttons have an entry here. Screen prints each one's current sprite
        /// name, "initial" or "active".
        /// </summary>
        private readonly Dictionary<string, ImageToggle> icons = new Dictionary<string, ImageToggle>();

        public VBookPlayerScene()
        {
            // Clears objects and queued work left by an earlier scene and installs the main-thread
            // context on this thread, so a second VBookPlayerScene starts from nothing.
            Engine.Reset();

            // Assets.
            var model = ScriptableObject.CreateInstance<VBookModelSO>();
            var scene = ScriptableObject.CreateInstance<VBookSceneSO>();
            var vboPath = ScriptableObject.CreateInstance<StringVariableSO>();
            var playerInput = ScriptableObject.CreateInstance<PlayerInputManagerSO>().SetSerialized("playerLocomotionActions", locomotionActions);

            // Views.
            vbookTitle = Add("VBookTitle").AddComponent<TMP_Text>();
            sceneTitle = Add("SceneTitle").AddComponent<TMP_Text>();
            sceneIndex = Add("SceneIndex").AddComponent<TMP_Text>();
            GameObject canvasObject = Add("TextCanvas");
            textCanvas = canvasObject.AddComponent<Canvas>();
            GameObject textObject = Add("SceneText", canvasObject.transform);
            sceneText = textObject.AddComponent<TMP_Text>();
            scrollRect = textObject.AddComponent<ScrollRect>();
            // Nine buttons in all. Reader, narration, music and movement are toggles and also get
            // an ImageToggle whose image starts on the initial sprite, so a switch shows in Screen
            // as the name changing to "active".
            foreach (string name in new[] { "next", "previous", "first", "reader", "open", "quit", "narration", "music", "movement" })
            {
                GameObject buttonObject = Add(name + "Button");
                buttons[name] = buttonObject.AddComponent<Button>();
                if (name == "reader" || name == "narration" || name == "music" || name == "movement")
                {
                    var initial = new Sprite { name = "initial" };
                    icons[name] = buttonObject.AddComponent<ImageToggle>();
                    icons[name].image = buttonObject.AddComponent<Image>();
                    icons[name].initial = initial;
                    icons[name].active = new Sprite { name = "active" };
                    icons[name].image.sprite = initial;
                }
            }
            audiobookSource = Add("Audiobook").AddComponent<AudioSource>();
            musicSource = Add("Music").AddComponent<AudioSource>();

            GameObject panoramaObject = Add("Panorama");
            panorama = panoramaObject.AddComponent<Renderer>();
            panorama.sharedMaterial = new Material { name = "Panorama" };
            rotator = panoramaObject.AddComponent<Rotator>()
                .SetSerialized("rotationSpeed", 2f)
                .SetSerialized("rotationAxis", Vector3.up)
                .SetSerialized("elementToRotate", panoramaObject.transform);
            panoramaObject.AddComponent<VBookPanoramicRotator>().SetSerialized("vbookSceneSO", scene);
            panoramaObject.AddComponent<VBookPanoramicImageSetter>()
                .SetSerialized("vbookScene", scene)
                .SetSerialized("vboPath", vboPath)
                .SetSerialized("panoramicImageMaterial", panorama);

            // Info points: the prefabs sit under an inactive holder, as assets outside the scene.
            Transform prefabs = Add("Prefabs").transform;
            // The prefab objects are active in themselves, so their clones come up active. The
            // holder is never activated, which keeps the originals out of the frame loop.
            GameObject picturePoint = Add("PicturePoint", prefabs);
            picturePoint.AddComponent<Renderer>().sharedMaterial = new Material { name = "InfoPoint" };
            GameObject videoPoint = Add("VideoPoint", prefabs);
            videoPoint.AddComponent<Renderer>().sharedMaterial = new Material { name = "InfoPoint" };
            videoPoint.AddComponent<VideoPlayer>();
            infoPoints = Add("InfoPoints").transform;
            AddInfoPoints<ImageInfoPointCreator>("PictureInfoPoints", picturePoint, scene, vboPath);
            AddInfoPoints<VideoInfoPointCreator>("VideoInfoPoints", videoPoint, scene, vboPath);

            // The VBook logic.
            GameObject vbook = Add("VBook");
            // These components share state only through the assets. Model, scene and vboPath are
            // the same instances handed to the panorama, info point, audio and UI components.
            var vboInitializer = vbook.AddComponent<VboInitializer>()
                .SetSerialized("vbookModel", model)
                .SetSerialized("vboPath", vboPath);
            var vboStateHandler = vbook.AddComponent<VBOStateHandler>().SetSerialized("vboInitializer", vboInitializer);
            var sceneManager = vbook.AddComponent<VBookSceneManager>()
                .SetSerialized("vbookModelSO", model)
                .SetSerialized("vbookSceneSO", scene);
            vbook.AddComponent<VBookSceneLoader>();
            vbook.AddComponent<VBookSceneSaver>();
            vbook.AddComponent<SceneStateHandler>().SetSerialized("vbookSceneManager", sceneManager);
            vbook.AddComponent<FileStateHandler>()
                .SetSerialized("vboPath", vboPath)
                .SetSerialized("pathHandler", ScriptableObject.CreateInstance<NullFilePathHandler>());
            vbook.AddComponent<VBookInfoSetter>()
                .SetSerialized("vbookModelSO", model)
                .SetSerialized("vbookSceneSO", scene)
                .SetSerialized("vbookTitle", vbookTitle)
                .SetSerialized("sceneTitle", sceneTitle)
                .SetSerialized("sceneIndex", sceneIndex);
            vbook.AddComponent<VBookSceneTextSetter>()
                .SetSerialized("vbookSceneSO", scene)
                .SetSerialized("sceneText", sceneText);
            vbook.AddComponent<TextResizer>()
                .SetSerialized("text", sceneText)
                .SetSerialized("resizeAmount", 2f);
            vbook.AddComponent<InputStateHandler>()
                .SetSerialized("playerInput", playerInput)
                .SetSerialized("vbookSceneSO", scene);
            vbook.AddComponent<VBookInputController>()
                .SetSerialized("vbookSceneSO", scene)
                .SetSerialized("playerInputManagerSO", playerInput)
                .SetSerialized("movementToggleButton", buttons["movement"]);
            vbook.AddComponent<VBookSceneAudioInitializer>()
                .SetSerialized("vbookSceneSO", scene)
                .SetSerialized("vboPath", vboPath)
                .SetSerialized("audiobookSource", audiobookSource)
                .SetSerialized("musicSource", musicSource);
            vbook.AddComponent<AudioStateHandler>()
                .SetSerialized("audiobookSource", audiobookSource)
                .SetSerialized("musicSource", musicSource);
            vbook.AddComponent<UIStateHandler>()
                .SetSerialized("buttons", new[] { buttons["next"], buttons["previous"], buttons["first"], buttons["reader"], buttons["open"] })
                .SetSerialized("movementButton", buttons["movement"])
                .SetSerialized("audiobookButton", buttons["narration"])
                .SetSerialized("musicButton", buttons["music"])
                .SetSerialized("audiobookImageToggle", icons["narration"])
                .SetSerialized("musicImageToggle", icons["music"])
                .SetSerialized("readerImageToggle", icons["reader"])
                .SetSerialized("movementImageToggle", icons["movement"])
                .SetSerialized("textCanvas", textCanvas)
                .SetSerialized("scrollrect", scrollRect)
                .SetSerialized("vbookSceneSO", scene);
            vbook.AddComponent<ApplicationCloser>();

            var fileBrowser = Add("FileBrowser").AddComponent<FileBrowserWrapper>();
            // Wired before activation: a file picked in the browser goes straight to
            // VBOStateHandler.InitializeVBO.
            fileBrowser.onFileSelected.AddListener(vboStateHandler.InitializeVBO);
            vbook.AddComponent<FileBrowserStateHandler>().SetSerialized("fileBrowserWrapper", fileBrowser);

            // Only top-level objects other than the prefab holder are activated here; children
            // such as SceneText come up with their parent. The order is creation order, so the
            // views and panorama are enabled before the VBook logic, and the file browser last.
            foreach (GameObject sceneObject in sceneObjects.Where(o => o.transform.parent == null && o.transform != prefabs))
            {
                sceneObject.SetActive(true);
            }
            // Runs at least one frame so every component gets Start, then keeps running frames
            // while continuations are queued, up to ten seconds. It does not wait for async
            // operations that are still awaiting something.
            Engine.RunUntil(() => true);
        }

        /// <summary>
        /// Runs "Component Method [argument]" on the scene's component of that type, then the
        /// frames until the work it set off is done. Gives the return value, if any, and the screen.
        /// </summary>
        public string Execute(string command)
        {
            // Splits into at most three parts, so everything after the method name stays one
            // argument with its inner spaces: "A B x y" gives "A", "B" and "x y". Repeated spaces
            // count as one separator.
            string[] parts = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            // With fewer than two parts there is no method name, so the command is reported as
            // unknown.
            Component component = parts.Length < 2 ? null : Find(parts[0]);
            // Matches only public instance methods with the right parameter count: none for
            // "Component Method", one when an argument follows. If several overloads match, the
            // first one reflection returns wins.
            MethodInfo method = component?.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == parts.Length - 2);
            if (method == null)
            {
                return "Unknown command: " + command + " (type: Component Method [argument])";
            }

            var output = new StringBuilder();
            // The baseline lets the wait below cover only the async void work this command starts,
            // not work already running.
            int pendingBefore = Engine.PendingOperations;
            try
            {
                // Converts with the invariant culture, so "1.5" parses the same under any system
                // locale. For a parameterless method the array is empty and parts[2] is never
                // read.
                object[] arguments = method.GetParameters()
                    .Select(p => Convert.ChangeType(parts[2], p.ParameterType, CultureInfo.InvariantCulture))
                    .ToArray();
                object result = method.Invoke(component, arguments);
                if (method.ReturnType != typeof(void))
                {
                    output.AppendLine("=> " + result);
                }
            }
            catch (Exception e) when (e is TargetInvocationException || e is FormatException || e is InvalidCastException)
            {
                output.AppendLine("Error: " + (e.InnerException ?? e).Message);
            }
            // Runs at least one frame even after an error. It then continues until the counter is
            // back at or below the baseline and the queue is empty, or ten seconds pass. Using <=
            // lets it stop even if an operation begun earlier also finishes meanwhile.
            Engine.RunUntil(() => Engine.PendingOperations <= pendingBefore);
            return output.Append(Screen()).ToString();
        }

        /// <summary>
        /// The scene's first component whose type has this name.
        /// </summary>
        public Component Find(string typeName)
        {
            // Matches the bare class name without its namespace. The search runs in creation
            // order, then component order, and includes the prefab objects.
            return sceneObjects.SelectMany(o => o.GetComponents<Component>()).FirstOrDefault(c => c.GetType().Name == typeName);
        }

        /// <summary>
        /// Only reads state back from the views, audio sources, panorama and info points, so it can
        /// be called at any time.
        /// </summary>
        public string Screen()
        {
            var screen = new StringBuilder();
            screen.AppendLine($"Book: {vbookTitle.text} | Scene: {sceneTitle.text} | {sceneIndex.text}");
            screen.AppendLine($"Text (size {sceneText.fontSize.ToString(CultureInfo.InvariantCulture)}, scroll {scrollRect.verticalNormalizedPosition.ToString(CultureInfo.InvariantCulture)}, canvas {(textCanvas.gameObject.activeSelf ? "shown" : "hidden")}): {sceneText.text}");
            Texture texture = panorama.material.mainTexture;
            screen.AppendLine($"Panorama: {(texture == null ? "none" : texture.width + "x" + texture.height)}, {(rotator.IsRotating() ? "rotating" : "still")}");
            screen.AppendLine($"Narration: {Describe(audiobookSource)} | Music: {Describe(musicSource)}");
            screen.AppendLine($"Info points: {infoPoints.childCount}");
            foreach (Transform point in infoPoints)
            {
                // A point with a VideoPlayer anywhere in its hierarchy is listed as a video with
                // its URL. Otherwise it is listed as a picture with its texture size, or "none".
                VideoPlayer video = point.GetComponentInChildren<VideoPlayer>();
                Texture pointTexture = point.GetComponentInChildren<Renderer>().material.mainTexture;
                string shows = video != null ? "video " + video.url : "picture " + (pointTexture == null ? "none" : pointTexture.width + "x" + pointTexture.height);
                // Facing is the point's rotation applied to forward, the world direction its front
                // looks.
                screen.AppendLine($"  {shows} at {point.position} facing {point.rotation * Vector3.forward}");
            }
            screen.AppendLine("Locomotion input: " + (locomotionActions.enabled ? "enabled" : "disabled"));
            screen.AppendLine("Buttons: " + string.Join(", ", buttons.Select(b => b.Key + (b.Value.interactable ? " on" : " off"))));
            screen.Append("Icons: " + string.Join(", ", icons.Select(i => i.Key + " " + i.Value.image.sprite.name)));
            return screen.ToString();
        }

        /// <summary>
        /// A source without a clip prints "no clip". Otherwise it shows length and time to two
        /// decimals, e.g. "12.50 s at 3.00 s, playing".
        /// </summary>
        private static string Describe(AudioSource source)
        {
            if (source.clip == null)
            {
                return "no clip";
            }
            return $"{source.clip.length.ToString("F2", CultureInfo.InvariantCulture)} s at {source.time.ToString("F2", CultureInfo.InvariantCulture)} s, {(source.isPlaying ? "playing" : "not playing")}";
        }

        /// <summary>
        /// Every object starts inactive, so the components added and wired afterwards get Awake and
        /// OnEnable only when the constructor's final loop activates their top-level ancestor. A
        /// child is made active in itself at once, so it comes up with that ancestor.
        /// </summary>
        private GameObject Add(string name, Transform parent = null)
        {
            var sceneObject = new GameObject(name);
            sceneObject.SetActive(false);
            sceneObject.transform.SetParent(parent);
            if (parent != null)
            {
                sceneObject.SetActive(true);
            }
            sceneObjects.Add(sceneObject);
            return sceneObject;
        }

        /// <summary>
        /// Makes one holder per info-point kind. The creator T gets the prefab to clone and
        /// infoPoints as parent, and the InfoPointsInitializer on the same object shares the scene
        /// and vboPath with it.
        /// </summary>
        private void AddInfoPoints<T>(string name, GameObject prefab, VBookSceneSO scene, StringVariableSO vboPath) where T : InfoPointBase
        {
            GameObject holder = Add(name);
            holder.AddComponent<T>()
                .SetSerialized("vboPath", vboPath)
                .SetSerialized("infoPointPrefab", prefab)
                .SetSerialized("infoPointParent", infoPoints);
            holder.AddComponent<InfoPointsInitializer>()
                .SetSerialized("vbookSceneSO", scene)
                .SetSerialized("vboPath", vboPath);
        }
    }
}
