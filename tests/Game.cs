using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace InsideDebris.Tests
{
    /// <summary>
    /// The game as the start loads it, played through the start's commands.
    /// </summary>
    public class Game
    {
        public readonly UILayerManager manager;

        public Game(int seed = 1)
        {
            Engine.Reset(seed);
            // The click coordinates used by StartRound and the tests are pixels on this 979x1280
            // screen.
            Engine.SetScreen(979, 1280);
            // A fresh save folder per game, so the high score starts at 0 and tests cannot see
            // each other's scores.
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
            manager = Scene.Load();
            Engine.Step();
        }

        /// <summary>
        /// An empty scene with the UI camera, for the libraries' own tests.
        /// </summary>
        public static void Stage(int width = 979, int height = 1280)
        {
            Engine.Reset(1);
            Engine.SetScreen(width, height);
            GameObject camera = new GameObject("UI Camera");
            camera.tag = "UICamera";
            camera.AddComponent<Camera>();
            Dream2DUI.RecalculateCamera();
        }

        public static T Element<T>(string guide, string part, int atlasWidth = 100, int atlasHeight = 100) where T : Dream2DElement, new()
        {
            T element = new T();
            Scene.Set(element, "m_atlasGuide", guide == null ? null : new TextAsset(guide));
            Scene.Set(element, "m_atlasPart", part);
            Scene.Set(element, "m_material", new Material(Dream2DUI.uiShader) { mainTexture = new Texture2D(atlasWidth, atlasHeight) });
            return element;
        }

        public static Mesh MeshOf(Dream2DElement element) { return element.transform.GetComponent<MeshFilter>().sharedMesh; }

        public string Play(string commands)
        {
            StringWriter output = new StringWriter();
            // "; " separates commands within one string, and each separator becomes a line of its
            // own.
            Program.Play(manager, new StringReader(commands.Replace("; ", "\n")), output);
            return output.ToString();
        }

        public T Layer<T>() where T : UILayerContainer { return UILayerManager.GetLayer<T>(); }

        public GameplayUILayer Round { get { return GameplayUILayer.Instance; } }

        /// <summary>
        /// Menu, mode selection with the given clicks on the increase buttons, then a round without random spawns.
        /// </summary>
        public void StartRound(int timerClicks = 0, int linkClicks = 0)
        {
            Play("click 490 740; wait 0.3");
            for (int i = 0; i < timerClicks; i++) { Play("click 680 830; wait 0.3"); }
            for (int i = 0; i < linkClicks; i++) { Play("click 680 570; wait 0.3"); }
            Play("click 840 100; wait 0.3");
            // Turned off so that only the objects a test places are on the table.
            Spawner.enabled = false;
        }

        public Spawner Spawner { get { return Engine.liveObjects.Select(g => g.GetComponent<Spawner>()).First(s => s != null); } }

        /// <summary>
        /// Puts one of the spawner's objects at a screen point, as the spawner does on its table.
        /// </summary>
        public GameObject Place(GameObject prefab, float x, float y)
        {
            Vector3 position = Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0));
            position.z = -50;
            GameObject instance = (GameObject)Object.Instantiate(prefab, position, Quaternion.identity);
            instance.transform.parent = Spawner.transform;
            // One step, so the new instance is started before the test touches it.
            Engine.Step();
            return instance;
        }
    }
}
