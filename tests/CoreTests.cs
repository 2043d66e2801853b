using System;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class CoreTests : IDisposable
    {
        public CoreTests()
        {
            UnityHost.Reset();
            UnityHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "rancho-tests", Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            UnityHost.Reset();
        }

        [Fact]
        public void StartLoadsGameStartAndRunsTypedFrames()
        {
            Console.SetIn(new StringReader("frames 5\nquit\nframes 100\n"));
            Program.Main(new string[0]);

            Assert.Equal(Scenes.GameStart, SceneManager.GetActiveScene().name);
            Assert.Equal(7, Time.frameCount);
        }

        [Fact]
        public void InvokeHelperRunsActionAfterSimulatedSecondsAndSurvivesSceneLoad()
        {
            Scenes.Register();
            var calls = 0;
            InvokeHelper.Invoke(() => calls++, 1f);
            SceneManager.LoadScene(Scenes.LevelScene);

            UnityHost.RunSeconds(0.9f);
            Assert.Equal(0, calls);
            UnityHost.RunSeconds(0.2f);
            Assert.Equal(1, calls);
            Assert.True(MonoSingleton<InvokeHelper>.HasInstance);
            Assert.Equal(Scenes.LevelScene, SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void MonoPoolSpawnsClonesThatWakeOnlyWhenActive()
        {
            var template = new GameObject("Item", typeof(Counter)).GetComponent<Counter>();
            new GameObject("Pool").transform.SetParent(null);
            template.transform.SetParent(GameObject.Find("Pool").transform);
            new GameObject("Icon").transform.SetParent(template.transform);
            template.icon = template.transform.Find("Icon").gameObject;
            var pool = new MonoPool<Counter>(template, 2);

            var item = pool.Spawn();
            UnityHost.Step();

            Assert.NotSame(template, item);
            Assert.Same(item.transform.Find("Icon").gameObject, item.icon);
            Assert.Equal(1, item.awakened);
            Assert.Equal(1, item.updates);
            pool.Release(item);
            UnityHost.Step();
            Assert.Equal(1, item.updates);
            Assert.False(item.gameObject.activeSelf);
        }

        public class Counter : MonoBehaviour
        {
            public GameObject icon;
            [NonSerialized] public int awakened;
            [NonSerialized] public int updates;

            private void Awake()
            {
                awakened++;
            }

            private void Update()
            {
                updates++;
            }
        }
    }
}
