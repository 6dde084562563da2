using game.mono.fx;
using pure.ticker;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace tests.game_rest
{
    [Collection("pure")]
    public class WorldTests
    {
        /// One frame as the engine runs it, the clock read first as TickerCenter reads it.
        static void Frame()
        {
            SystemTime.Update();
            Player.RunFrame(1);
        }

        // job 43: the weather of a scene, ticked by its scene ticker, picks a level by weight and
        // blends into it over its duration: the rain shows and the level's sound fades in
        [Fact]
        public void Weather_BlendsIntoThePickedLevel()
        {
            var clock = SystemTime.useUnityLocalTime;
            SystemTime.useUnityLocalTime = true;
            try
            {
                Frame(); // the clock past its start, as it is once the game runs
                var scene = new GameObject("scene");
                scene.AddComponent<global::mono.scene.SceneTicker>();
                var rain = new GameObject("rain");
                var sound = new GameObject("sound").AddComponent<AudioSource>();
                sound.loop = true;
                var go = new GameObject("weather");
                go.SetActive(false);
                go.transform.SetParent(scene.transform, false);
                var weather = go.AddComponent<global::mono.fx.WeatherManager>();
                weather.updateMode = WeatherManager_Dll.UpdateMode.RandomWeather;
                weather.cameraFollow = new Transform[0];
                weather.duration = 2;
                weather.audioSource = sound;
                weather.elements = new[] { new WeatherManager_Dll.Element { target = rain, alphas = new[] { 0f, 1f } } };
                weather.levels = new[]
                {
                    new WeatherManager_Dll.Weather { weight = 0 },
                    new WeatherManager_Dll.Weather { weight = 1, sound = new AudioClip(), volumn = 0.8f },
                };
                go.SetActive(true);
                var voice = go.GetComponent<AudioSource>();
                Assert.False(rain.activeSelf);

                Frame();
                Assert.Equal(1, weather.currentIndex);
                Assert.Equal(0f, voice.volume);
                Frame();
                Assert.True(rain.activeSelf);
                Assert.Equal(0.4f, voice.volume, 3);
                Assert.True(voice.isPlaying);
                Frame();
                Frame();
                Assert.Equal(0.8f, voice.volume, 3);
            }
            finally
            {
                SystemTime.useUnityLocalTime = clock;
            }
        }
    }
}
