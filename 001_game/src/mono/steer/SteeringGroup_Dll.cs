/*
 * Maintains a flock of pooled boid models around the entity SceneCenter.followTarget refers to.
 * Each frame Update recentres leadRange and steerRange on that entity and moves an invisible
 * leader toward random wander points. It then steers every boid toward the leader while separating
 * it from the others, drops boids that left the steer range and tops the flock back up. Live
 * groups sit in a static set, so EntityManager's clear callback can remove every boid at once and
 * stop those groups from spawning again.
 */
#region Using

using System.Collections.Generic;
using game.ai.entity;
using game.manager;
using game.physic;
using pure.steer;
using SteeringSeek = pure.steer.SteeringSeek;
using pure.utils;
using pure.utils.animation;
using pure.utils.memory;
using pure.utils.mathTools;
using UnityEngine;

#endregion

namespace game.mono.steer {
  public abstract class SteeringGroup_Dll : MonoBehaviour {
    // struct
    #region Public Types

    [System.Serializable]
    public struct BoidSetting {
      // prefab
      public GameObject prefab;
      // prob weight
      public float weight;
    }

    #endregion

    #region Static Fields

    /// <summary>
    /// Registry used by clear_group; entries are added on enable and removed on destroy.
    /// </summary>
    private static HashSet<SteeringGroup_Dll> s_caches = new HashSet<SteeringGroup_Dll>();

    static SteeringGroup_Dll()
    {
      EntityManager.ClearCallback += clear_group;
    }

    #endregion
    #region Steer

    #region Instance Fields

    public Bounds       leadRange        = new Bounds(new Vector3(0, 3, 0), new Vector3(32, 2, 32));
    public Bounds       steerRange       = new Bounds(new Vector3(0, 3, 0), new Vector3(40, 2, 40));
    public Transform    leaderGizmo      = null;
    public BoidSetting[] setting         = { };
    public float        mass             = 1;
    public float        maxSpeed         = 8;
    public float        maxForce         = 0.3f;
    public float        leadMaxSpeed     = 8;
    public float        leadMaxForce     = 0.3f;
    public Vector2      leaderInterval   = new Vector2(1, 3);
    public Vector2Int   count            = new Vector2Int(1, 1);
    /// <summary>
    /// Once clear_group sets it, nothing here resets it, so fill_entitis stops spawning for this
    /// group.
    /// </summary>
    private bool        _dead            = false;
    private readonly leader_boid         _leader   = new leader_boid();
    /// <summary>
    /// This same list object is handed to every boid as its neighbors.
    /// </summary>
    private readonly List<steer_boid>    _entities = new List<steer_boid>();

    #endregion

    #region Static

    #region Methods

    private static void clear_group()
    {
      foreach (var i in s_caches) {
        i.kill_children();
        i._dead = true;
      }
      // The set is emptied after the loop, so a cleared group stays out of it until enabled again.
      s_caches.Clear();
    }

    private static Vector3 random_position(Bounds range)
    {
      var p = default(Vector3);
      for (int i = 0; i < 3; i++) {
        p[i] = Mathf.Lerp(range.min[i], range.max[i], Random.value);
      }
      return p;
    }

    private static bool contains(Bounds range, Vector3 p)
    {
      // A 2D test: only the components ToVec2 keeps from min, size and p are compared.
      Rect r = new Rect(range.min.ToVec2(), range.size.ToVec2());
      return r.Contains(p.ToVec2());
    }

    #endregion

    #endregion
    #region Methods

    private BoidSetting pick()
    {
      float sum = 0;
      foreach (var i in setting) {
        sum += i.weight;
      }
      // Example: weights 1 and 3 total 4; Random.value 0.5 scales it to 2, which fails 2 < 1, then
      // passes 2 < 4, so the second setting is chosen.
      sum *= Random.value;
      float pick = 0;
      foreach (var i in setting) {
        if (sum < pick + i.weight) {
          return i;
        }
        pick += i.weight;
      }
      // Reached when Random.value returns exactly 1 or every weight is zero.
      return setting[0];
    }

    #endregion
    #region MonoBehaviour Members

    protected void OnEnable()
    {
      _leader.Start();
      _leader.velocity = Vector3.zero;
      _leader.wander = Vector3.zero;
      _leader.group = this;
      s_caches.Add(this);
    }

    private void fill_entitis(Bounds range)
    {
      if (setting == null || setting.Length == 0 || _dead) {
        return;
      }
      // The target is rolled again on every call: count (2, 6) with Random.value 0.6 gives 2 + 2 =
      // 4, and y itself is reached only when Random.value is exactly 1.
      int count = this.count.x + (int)((this.count.y - this.count.x) * Random.value);
      var root = SceneCenter.rootTransform;
      // Starting from the current size means boids are only added, never removed, when the target
      // rolls lower.
      for (int i = _entities.Count; i < count; i++) {
        var e = new steer_boid() {
          group = this,
          leader = _leader,
          setting = pick(),
          neighbors = _entities,
          position = random_position(range),
          velocity = Vector3.zero,
        };
        e.Start(root);
        _entities.Add(e);
      }
    }

    /// <summary>
    /// kill all entities
    /// </summary>
    private void kill_children()
    {
      foreach (var i in _entities) {
        i.Stop();
      }
      _entities.Clear();
    }

    protected void OnDisable()
    {
      kill_children();
    }

    protected void OnDestroy()
    {
      kill_children();
      s_caches.Remove(this);
    }

    protected void Update()
    {
      var main = SceneCenter.followTarget as IModelEntity;
      // Without a followed model entity nothing moves or spawns.
      if (main == null || !isActiveAndEnabled) {
        return;
      }
      _leader.range = new Bounds(main.position + leadRange.center, leadRange.size);
      _leader.Update();
      var range = default(Bounds);
      range = new Bounds(main.position + steerRange.center, steerRange.size);
      foreach (var i in _entities) {
        i.range = range;
        i.Update();
      }
      // Boids marked outRange already returned their model to the pool in their own Update, so
      // only the list entries are dropped here.
      _entities.RemoveAll(e => e.outRange);
      fill_entitis(range);
    }

    #endregion
    #endregion
    #region Sub Classes

    private class steer_boid : ISteerEntity {

      #region Instance Fields

      internal bool                      outRange  = false;
      internal List<steer_boid>          neighbors = null;
      internal SteeringGroup_Dll         group     = null;
      internal BoidSetting              setting   = new BoidSetting();
      internal leader_boid               leader    = null;
      internal Bounds                    range     = new Bounds();
      private GameObject                _go       = null;

      #endregion
      #region ISteerEntity Members

      public Vector3 position { get; set; }

      public Vector3 velocity { get; set; }

      public float maxSpeed {
        get { return group.maxSpeed; }
      }

      #endregion
      #region Methods

      internal void Start(Transform root)
      {
        _go = GameObjectPool.Get(setting.prefab, LifeMode.SceneLife);
        _go.transform.SetParent(root);
        _go.transform.position = this.position;
        var animator = _go.GetComponentInChildren<Animator>();
        if (animator) {
          animator.SetBool(AnimatorType.IsRunning, true);
        }
        GameObjectUtils.SetActive(_go, true);
      }

      internal void Stop()
      {
        if (_go) {
          GameObjectPool.Back(_go);
        }
        _go = null;
      }

      internal void Update()
      {
        // acceleration
        Vector3 accel = Vector3.zero;
        accel += new SteeringSeek() {
          entity = this,
          slow = 0.5f,
        }.Calc(leader.position);
        accel += new SteeringSeperation() {
          entity = this,
        }.Calc(neighbors);
        // With maxForce 0.3 and mass 2, the seek plus separation force changes velocity by at most
        // 0.15 per frame.
        accel = Vector3.ClampMagnitude(accel, group.maxForce) / group.mass;
        // velocity
        this.velocity = Vector3.ClampMagnitude(this.velocity + accel, group.maxSpeed);
        // position renew
        this.position += this.velocity * Time.deltaTime;
        // Leaving the range returns the model to the pool at once; otherwise the model follows
        // position and faces along the velocity.
        if (!contains(range, position)) {
          Stop();
          outRange = true;
        } else {
          set_position();
        }
      } // Update

      private void set_position()
      {
        if (_go) {
          Transform model = _go.transform;
          model.position = position;
          model.rotation = Quaternion.LookRotation(velocity.normalized);
        }
      }

      #endregion
    }
    /// <summary>
    /// The leader has no model; it only supplies a moving target for the boids and, if set, moves
    /// leaderGizmo.
    /// </summary>
    private class leader_boid : ISteerEntity {
      #region Instance Fields

      internal SteeringGroup_Dll group = null;
      internal Vector3 wander = Vector3.zero;
      internal Bounds range = new Bounds();
      private float _wanderTime = 0;

      #endregion
      #region ISteerEntity Members

      public Vector3 position { get; private set; }

      public Vector3 velocity { get; set; }

      /// <summary>
      /// Reports group.maxSpeed, while Update clamps the leader's own speed with leadMaxSpeed.
      /// </summary>
      public float maxSpeed {
        get { return group.maxSpeed; }
      }

      #endregion
      #region Properties

      private float interval {
        // Each read draws a new delay between leaderInterval.x and leaderInterval.y seconds.
        get { return Mathf.Lerp(group.leaderInterval.x, group.leaderInterval.y, Random.value); }
      }

      #endregion
      #region Methods

      internal void Start()
      {
        _wanderTime = 0;
        wander = Vector3.zero;
        velocity = Vector3.zero;
        // Starts at the origin; if that lies outside range, the first Update teleports the leader
        // to a random point inside it.
        position = Vector3.zero;
      }

      internal void Update()
      {
        // acceleration
        Vector3 accel = Vector3.zero;

        // choose wander position first
        if (Time.time > _wanderTime) {
          _wanderTime = Time.time + interval;
          wander = random_position(range);
        } // if
        // change if out of range
        if (!contains(range, wander)) {
          _wanderTime = Time.time + interval;
          wander = random_position(range);
        }
        // wander out of range
        if (!contains(range, position)) {
          _wanderTime = Time.time + interval;
          // A leader outside the moving range is placed straight at a random point instead of
          // steering back.
          position = random_position(range);
          wander = random_position(range);
        }
        accel += new SteeringSeek() {
          entity = this,
          slow = 0.5f,
        }.Calc(wander);

        accel = Vector3.ClampMagnitude(accel, group.leadMaxForce) / group.mass;
        velocity = Vector3.ClampMagnitude(this.velocity + accel, group.leadMaxSpeed);
        position += velocity * Time.deltaTime;
        // Coming within 0.5 units resets the target to the origin; unless the origin lies in
        // range, the next Update picks a new target.
        if (Vector3.Distance(position, wander) < 0.5f) {
          wander = Vector3.zero;
        }
        if (group.leaderGizmo) {
          group.leaderGizmo.position = this.position;
        }
      }

      #endregion
    }

    #endregion
  } // class SteeringGroup_Dll
} // namespace game.mono.steer
