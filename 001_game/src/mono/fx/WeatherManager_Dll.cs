/*
 * Drives scene weather and a day-night cycle from a ticker. In random-weather mode, a level is
 * picked by weight on a random interval. The chosen level is turned into a Snap (tint colors,
 * per-element alphas, per-clip volumes, thunder chance), and the live Snap is blended from the
 * previous state toward it over duration, then applied to effect objects and audio sources.
 * Independently, a clock looping over loopDuration seconds evaluates gradients that tint lights, a
 * global shader color and the ambient light, each multiplied by the current weather colors when
 * random weather is on. init_manager must run before Tick, because it caches the light colors,
 * element materials and audio sources that every Snap is sized against.
 */
using UnityEngine;
using game.manager;
using game.mono.mono;
using pure.scene.asset;
using pure.ticker;
using pure.utils.material;
using pure.utils.memory;
using pure.utils.mathTools;

namespace game.mono.fx
{
    public abstract class WeatherManager_Dll : TickableMono
    {
        public abstract class Curve
        {
            public Gradient gradient;
        }

        [System.Serializable]
        public class LightCurve : Curve
        {
            /// <summary>
            /// Flags choosing whether this light follows the sun gradient, the weather light color,
            /// both or neither.
            /// </summary>
            public UpdateMode mode;
            public Light light;

            /// <summary>
            /// Base light color captured once in init_manager; every update multiplies from this
            /// base, so tints do not build up over ticks.
            /// </summary>
            internal Color source;
        }

        [System.Serializable]
        public class ColorCurve : Curve
        {
        }

        [System.Flags]
        public enum UpdateMode
        {
            [System.ComponentModel.Description("天气模式")]
            RandomWeather = 1 << 0,

            [System.ComponentModel.Description("时间模式")]
            UpdateSun = 1 << 1,
        }

        [System.Serializable]
        public class Weather
        {
            public AudioClip sound;

            public float volumn;

            public Color light = Color.white;
            public Color layer = Color.white;
            public Color ambient = Color.white;
            /// <summary>
            /// Probability per tick that an idle thunder element fires, compared with Random.value
            /// in update_thunder.
            /// </summary>
            public float thunderSeed;

            public float[] alphas = new float[0];

            /// <summary>
            /// 权重
            /// </summary>
            public float weight = 1f;
        }

        [System.Serializable]
        public class Element
        {
            public GameObject target;
            public bool thunder;
            public float thunderDuration;
            /// <summary>
            /// Indexed by weather level: entry k is this element's alpha under levels[k], so it
            /// needs at least levels.Length entries.
            /// </summary>
            public float[] alphas = new float[0];

            [System.NonSerialized]
            internal Material[] materials;

            [System.NonSerialized]
            internal Color[] colors;

            /// <summary>
            /// Gathers every non-null material on renderers under target and records each one's
            /// starting tint or main color; a material with neither property keeps the default
            /// clear color. SetAlpha scales these cached colors.
            /// </summary>
            internal void Collect()
            {
                using var _ = new RecycleListVO<Material>();
                using var __ = new RecycleListVO<Renderer>();
                // The pooled lists are declared before this check, so they are still disposed on
                // this early return.
                if (!target)
                    return;
                var _list = __.list;
                var _materialList = _.list;
                target.GetComponentsInChildren(_list);
                foreach (var renderer in _list)
                {
                    foreach (var material in renderer.GetMaterials())
                    {
                        if (material)
                            _materialList.Add(material);
                    }
                }

                materials = _materialList.ToArray();
                colors = new Color[materials.Length];
                for (int i = 0; i < colors.Length; i++)
                {
                    if (materials[i].HasProperty(ShaderProperty.TintColor))
                        colors[i] = materials[i].GetColor(ShaderProperty.TintColor);
                    else if (materials[i].HasProperty(ShaderProperty.Color))
                    {
                        colors[i] = materials[i].GetColor(ShaderProperty.Color);
                    }
                }
            }

            /// <summary>
            /// Scales the cached alpha, not the material's current one; for example, a base alpha
            /// of 0.8 with a = 0.5 gives 0.4 on every call.
            /// </summary>
            internal void SetAlpha(float a)
            {
                for (int i = 0; i < colors.Length; i++)
                {
                    var c = colors[i];
                    c.a = a * c.a;
                    materials[i].SetColor(c);
                }
            }

            double _thundertime;
            bool _thundering;

            /// <summary>
            /// Two-state cycle: while idle, use = true activates target and records the time; while
            /// active, target is switched off once more than thunderDuration has passed, and only
            /// after that can a later tick start a new flash.
            /// </summary>
            internal void UpdateThunder(double now, bool use)
            {
                if (!thunder || !target) return;
                if (_thundering)
                {
                    if (now - _thundertime > thunderDuration)
                    {
                        GameObjectUtils.SetActive(target, false);
                        _thundering = false;
                    }
                }
                else
                {
                    if (use)
                    {
                        _thundering = true;
                        _thundertime = now;
                        GameObjectUtils.SetActive(target, true);
                    }
                }
            }
        }

        /// <summary>
        /// Blendable copy of one weather state; alphas follow the order of elements and volumns
        /// follow the order of _audioSource.
        /// </summary>
        class Snap
        {
            internal Color layer;
            internal Color light;
            internal Color ambient;
            internal float thunderSeed;

            //alpha
            internal float[] alphas;

            //volumn
            internal float[] volumns;

            internal Snap Clone()
            {
                Snap rst = new Snap();
                CopyTo(rst);
                return rst;
            }

            /// <summary>
            /// Arrays are copied into the target's own arrays, which are reallocated only when
            /// sizes differ, so the two Snaps never share array storage.
            /// </summary>
            internal void CopyTo(Snap to)
            {
                to.layer = layer;
                to.light = light;
                to.ambient = ambient;
                to.thunderSeed = thunderSeed;
                to.alphas = copy_array(alphas, to.alphas);
                to.volumns = copy_array(volumns, to.volumns);
            }

            /// <summary>
            /// Writes into this Snap's existing arrays; start and end need at least as many
            /// entries, which holds because every Snap is built by snap_to against the same
            /// elements and audio sources.
            /// </summary>
            internal void Lerp(Snap start, Snap end, float t)
            {
                layer = Color.Lerp(start.layer, end.layer, t);
                light = Color.Lerp(start.light, end.light, t);
                ambient = Color.Lerp(start.ambient, end.ambient, t);
                thunderSeed = Mathf.Lerp(start.thunderSeed, end.thunderSeed, t);

                for (int i = 0; i < alphas.Length; i++)
                {
                    alphas[i] = Mathf.Lerp(start.alphas[i], end.alphas[i], t);
                }

                for (int i = 0; i < volumns.Length; i++)
                {
                    volumns[i] = Mathf.Lerp(start.volumns[i], end.volumns[i], t);
                }
            }
        }

        [SerializeField]
        int _currentIndex;

        /// <summary>
        /// The setter clamps into the levels range; for example, 7 with 3 levels becomes 2. A real
        /// change copies the current blended state into _prev, records the time and builds _next,
        /// so switching during a blend continues from wherever that blend had reached.
        /// </summary>
        public int currentIndex
        {
            get => _currentIndex;
            set
            {
                value = Mathf.Max(0, Mathf.Min(value, levels.Length - 1));

                if (_currentIndex != value)
                {
                    _currentIndex = value;
                    _snap_time = SystemTime.GetTime();
                    _current.CopyTo(_prev);
                    _next = snap_to(_currentIndex);
                }
            }
        }

        public Weather[] levels = new Weather[0];

        /// <summary>
        /// Length of one full clock cycle, in unscaled seconds.
        /// </summary>
        public int loopDuration = 3600; // 3600 = 1 hour

        [Range(0, 24)]
        public int startClock = 12;

        [SerializeField]
        public LightCurve[] lights = new LightCurve[0];

        /// <summary>
        /// Gradient mapping the clock fraction to the global weather color in UpdateSun mode.
        /// </summary>
        public ColorCurve sunLayerCurve;

        public ColorCurve sunAmbientCurve;

        public Element[] elements = new Element[0];

        public AudioSource audioSource;

        public UpdateMode updateMode;

        /// <summary>
        /// Transforms moved every tick to the camera controller's surface point.
        /// </summary>
        public Transform[] cameraFollow;

        /// <summary>
        /// One AudioSource per distinct weather clip, created in init_manager.
        /// </summary>
        AudioSource[] _audioSource;

        // ---- internal for now

        Snap _prev;
        /// <summary>
        /// _current is the live blended state; _prev is where the blend starts, and _next is its
        /// goal, which is null when no blend is running.
        /// </summary>
        Snap _current;
        Snap _next;
        double _snap_time;
        double _next_random_time;

        /// <summary>
        /// Fraction of the day: unscaled seconds since init plus the startClock offset, wrapped by
        /// loopDuration. For example, startClock 12, loopDuration 3600 and 900 s elapsed give
        /// (900+1800) % 3600 / 3600 = 0.75. The debug clock maps hours onto the same range.
        /// </summary>
        public float clock
        {
            get
            {
                if (useDebugClock)
                {
                    return debugClock / 24f;
                }

                return (Time.unscaledTime - _startTime + _loopStart) % loopDuration / loopDuration; //秒
            }
        }

        bool _inited;
        float _loopStart;
        float _startTime;

        // debug
        public bool useDebugClock;

        [Range(0, 24)]
        public float debugClock;

        void init_manager()
        {
            // Runs once per component; enabling it again later does not rebuild the caches.
            if (_inited) return;
            _inited = true;
            float percent = startClock / 24f;
            _loopStart = percent * loopDuration;
            _startTime = Time.unscaledTime;
            for (int i = 0; i < lights.Length; i++)
            {
                lights[i].source = lights[i].light.color;
            }

            foreach (var e in elements)
            {
                e.Collect();
            }
            //disable all effects
            for (int i = 0; i < elements.Length; i++)
            {
                // Every effect starts switched off; update_elements at the end turns on the
                // non-thunder ones that the starting level needs.
                Element e = elements[i];
                if (e.target)
                {
                    GameObjectUtils.SetActive(e.target, false);
                }
            }

            // Without a template source no audio is created, so every Snap's volume array is
            // empty.
            if (!audioSource)
                _audioSource = new AudioSource[0];
            else
            {
                using var _ = new RecycleListVO<AudioClip>();
                var list = _.list;
                for (int i = 0; i < levels.Length; i++)
                {
                    var clip = levels[i].sound;
                    // Levels that use the same clip share one source, so switching between them
                    // blends that source's volume.
                    if (clip && !list.Contains(clip))
                        list.Add(clip);
                }

                _audioSource = new AudioSource[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    var audio = gameObject.AddComponent<AudioSource>();
                    // Each new source copies its settings from the template through CopyTo and is
                    // given its own clip.
                    audioSource.CopyTo(audio);
                    audio.playOnAwake = false;
                    audio.clip = list[i];
                    _audioSource[i] = audio;
                }
            }

            // Starts with no blend running: _prev and _current both hold the serialized level, and
            // _next stays null.
            _prev = snap_to(_currentIndex);
            _current = _prev.Clone();
            update_elements(_current);
        }

        public Vector2 interval = new Vector2(60, 120);

        [Range(0.1f, 5f)]
        public float duration = 1f;

        protected override void OnEnable()
        {
            // Each interval bound is kept at 1 or more, and setting _next_random_time to 0 makes
            // the first random-mode tick pick a weather at once.
            interval = Vector2.Max(interval, Vector2.one);
            init_manager();
            AddToManager();
            _next_random_time = 0;
        }

        public override void Tick(double now)
        {
            if (updateMode == 0) return;

            //更新当前的天气效果
            if ((updateMode & UpdateMode.RandomWeather) != 0)
            {
                if (now > _next_random_time) //为了验证效果，定期换天气
                {
                    // Assigning through the property starts a blend only when the pick differs
                    // from the current level.
                    currentIndex = pick_weather();
                    // The next switch comes a uniform random time later; for example, interval
                    // (60, 120) with Random.value 0.25 gives 75.
                    _next_random_time = now + Mathf.Lerp(interval.x, interval.y, Random.value);
                }

                if (_next != null)
                {
                    // Blend progress; for example, duration 1 with 0.4 elapsed gives t = 0.4. At t
                    // = 1, _current equals _next and the blend ends.
                    float t = (float) (now - _snap_time) / duration;
                    if (t > 1) t = 1;
                    _current.Lerp(_prev, _next, t);
                    update_elements(_current);
                    if (t >= 1) _next = null;
                }

                // Thunder only rolls in random-weather mode.
                update_thunder(now);
            }

            //云朵跟随
            if (cameraFollow.Length != 0 && SceneCenter.camCtrl != null)
            {
                Vector3 center = SceneCenter.camCtrl.surface;
                for (int i = 0; i < cameraFollow.Length; i++)
                {
                    cameraFollow[i].position = center;
                }
            }

            //太阳的时间模式
            float t1 = clock;
            update_lights(t1);
            update_layers_and_ambient(t1);
        }

        void update_thunder(double now)
        {
            if (_current == null) return; //避免时间模式先更新
            for (int i = 0; i < elements.Length; i++)
            {
                Element e = elements[i];
                if (e.thunder)
                {
                    // A fresh roll every tick, so an idle element fires with probability
                    // thunderSeed per tick; a seed of 0.01 fires about once per 100 idle ticks.
                    bool use = Random.value <= _current.thunderSeed;
                    e.UpdateThunder(now, use);
                }
            }
        }

        /// <summary>
        /// Each light's color is its cached base, multiplied by the sun gradient, the weather light
        /// color, both or neither, depending on its own mode.
        /// </summary>
        void update_lights(float t)
        {
            for (int i = 0; i < lights.Length; i++)
            {
                LightCurve curve = lights[i];
                Color source = curve.source;
                if ((curve.mode & UpdateMode.UpdateSun) != 0)
                {
                    var c = curve.gradient.Evaluate(t);
                    source *= c;
                }

                if ((curve.mode & UpdateMode.RandomWeather) != 0)
                {
                    source *= _current.light;
                }

                curve.light.color = source;
                // A light is disabled when the resulting alpha is 0, and enabled is written only
                // when it changes.
                if (curve.light.enabled != source.a > 0)
                    curve.light.enabled = source.a > 0;
            }
        }

        void update_layers_and_ambient(float t)
        {
            //update layer
            Color c = Color.white;
            // Stays white unless a mode contributes, so the global color is neutral when neither
            // flag is set.
            if ((updateMode & UpdateMode.UpdateSun) != 0)
            {
                c = sunLayerCurve.gradient.Evaluate(t);
            }

            if ((updateMode & UpdateMode.RandomWeather) != 0)
            {
                c *= _current.layer;
            }

            Shader.SetGlobalColor("pure_WeatherColor", c);

            //update ambient
            Camera cam = SceneCenter.mainCamera;
            var settingsCfg = (cam ? cam.GetComponent<RenderSettingCache_Dll>() : null);
            // Ambient is set only when the main camera's RenderSettingCache_Dll is the current
            // setting for this component's scene. It scales that cache's stored ambient rather
            // than the live value, so repeated ticks do not compound.
            if (settingsCfg && settingsCfg != null && RenderSettingCache_Dll.TryGetCurrentSetting(gameObject.scene, out var sceneSetting))
            {
                if (sceneSetting == settingsCfg)
                {
                    Color ambient = Color.white;
                    if ((updateMode & UpdateMode.UpdateSun) != 0)
                    {
                        ambient = sunAmbientCurve.gradient.Evaluate(t);
                    }
                    if ((updateMode & UpdateMode.RandomWeather) != 0)
                    {
                        ambient *= _current.ambient;
                    }

                    RenderSettings.ambientLight = sceneSetting.ambientLight * ambient;
                }
            }
        }

        /// <summary>
        /// Weighted pick; for example, weights 1 and 3 sum to 4, and a roll of 2.5 passes 1 and is
        /// reached at index 1. Returns 0 when nothing matches, including when there are no levels.
        /// </summary>
        int pick_weather()
        {
            float sum = 0;
            for (int i = 0; i < levels.Length; i++)
            {
                sum += levels[i].weight;
            }

            float value = Random.value * sum;
            sum = 0;
            for (int i = 0; i < levels.Length; i++)
            {
                sum += levels[i].weight;
                if (value <= sum)
                    return i;
            }

            return 0;
        }


        /// <summary>
        /// Reuses dst when the lengths match; otherwise it allocates a new array of src's length.
        /// </summary>
        static T[] copy_array<T>(T[] src, T[] dst)
        {
            if (dst == null || dst.Length != src.Length)
                dst = new T[src.Length];
            System.Array.Copy(src, dst, src.Length);
            return dst;
        }

        Snap snap_to(int level)
        {
            Snap snap = new Snap();
            snap_to(snap, level);
            return snap;
        }

        void snap_to(Snap snap, int level)
        {
            // Levels outside the array throw rather than being clamped.
            if (level < 0 || level >= levels.Length)
                throw new System.Exception("out range");
            Weather cur = levels[level];
            snap.ambient = cur.ambient;
            snap.layer = cur.layer;
            snap.light = cur.light;
            snap.thunderSeed = cur.thunderSeed;
            snap.alphas = new float[elements.Length];

            for (int i = 0; i < elements.Length; i++)
            {
                // Takes each element's alpha for this level, which requires every element's alphas
                // array to cover the level index.
                snap.alphas[i] = elements[i].alphas[level];
            }

            snap.volumns = new float[_audioSource.Length];
            for (int i = 0; i < _audioSource.Length; i++)
            {
                // Only the source holding this level's clip gets its volume; all other sources
                // blend toward 0.
                if (cur.sound && _audioSource[i].clip == cur.sound)
                {
                    snap.volumns[i] = cur.volumn;
                }
                else
                {
                    snap.volumns[i] = 0;
                }
            }
        }

        void update_elements(Snap snap)
        {
            // Thunder elements are left to UpdateThunder. Others are hidden when alpha is 0.001 or
            // less, and otherwise shown and faded.
            for (int i = 0; i < elements.Length; i++)
            {
                Element e = elements[i];
                if (!e.target) continue;
                float alpha = snap.alphas[i];
                if (e.thunder) continue;
                if (alpha <= 0.001f)
                {
                    GameObjectUtils.SetActive(e.target, false);
                }
                else
                {
                    GameObject element = elements[i].target;
                    // An FxBulletPrefab_Dll on the element is played only when the element
                    // switches from inactive to active, not on every fade step.
                    if (!element.activeSelf)
                    {
                        element.SetActive(true);
                        var fx = element.GetComponent<FxBulletPrefab_Dll>();
                        if (fx)
                            fx.Play();
                    }

                    elements[i].SetAlpha(snap.alphas[i]);
                }
            }

            for (int i = 0; i < snap.volumns.Length; i++)
            {
                var au = _audioSource[i];
                au.volume = snap.volumns[i];
                // A source starts when its volume rises above 0.01 and stops at or below it, so a
                // faded-out clip stops and starts again when a later weather raises it.
                if (au.volume > 0.01f && !au.isPlaying)
                    au.Play();
                else if (au.volume <= 0.01f && au.isPlaying)
                {
                    au.Stop();
                }
            }
        }
    }
}
