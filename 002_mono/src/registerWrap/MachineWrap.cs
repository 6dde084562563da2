/*
 * Registers the node types of a state-machine system with
 * pure.stateMachine.machine.CpxMachineFactory, one integer key per type. Init runs the
 * registration once per process, using a static flag. __reg__ then calls three groups in turn:
 * actions, conditions and the core machine pieces. Action and condition entries pass a lambda that
 * constructs a new instance, plus a static reader. Core entries pass only a reader. Each reader
 * casts the CpxCore it receives to one concrete class and fills that object's public fields from
 * an IByteReader in a fixed sequence, which has to match the sequence in which the bytes were laid
 * out.
 */
using System.Collections;
using System.Collections.Generic;

namespace registerWrap
{
    public partial class MachineWrap
    {
        /// <summary>
        /// The flag is static, so every MachineWrap instance shares it. It records whether Init has
        /// already completed a registration pass. It starts false, and Init sets it to true.
        /// Nothing in this file ever sets it back to false, so the registration runs at most once
        /// unless a pass fails.
        /// </summary>
        static bool register = false;
        /// <summary>
        /// Public entry point for the whole registration. The first successful call issues every
        /// Register call below. Later calls find the flag set and return without touching
        /// CpxMachineFactory. Within this file, the registrations exist only once this method has
        /// completed, so it belongs before any code that asks the factory for these node types.
        /// </summary>
        public static void Init()
        {
            // When register is already true, the whole block is skipped. This keeps a repeated
            // Init from issuing a second Register call for the same keys.
            if(!register)
            {
                // __reg__ and its helpers are instance methods, so a temporary object is created
                // just to call them. The class has no instance fields, and no reference to the
                // object is kept. Nothing on it outlives this statement.
                new MachineWrap().__reg__();
            }
            // The flag is set only after __reg__ returns. If any Register call throws, the
            // exception leaves Init before this line and register stays false. The next Init call
            // then restarts the whole pass from the first action entry, including the entries that
            // were already registered before the exception.
            register = true;
        }
        /// <summary>
        /// Runs the three groups in a fixed sequence: actions first, then conditions, then the core
        /// state, parameter, machine and transition readers. Each group is a flat list of calls
        /// with no branching or loops. Adding a node type means adding one Register line to the
        /// matching group, plus a reader method further down that reads the class's serialized
        /// fields.
        /// </summary>
        void __reg__()
        {
            // Action registrations come first. Each one supplies a constructor lambda and a reader
            // for a concrete action class.
            __reg_action__();
            // Condition registrations use the same key, lambda and reader shape as the actions.
            __reg_condition__();
            // Core pieces go through the two-argument Register overload, which takes a key and a
            // reader but no constructor lambda.
            __reg_builtin__();
        }
        /// <summary>
        /// Registers action node types. Each line pairs an integer key with a lambda that builds
        /// one concrete action class and with the static reader for that same class. The lambda and
        /// the reader on a line must name the same type. The reader casts its CpxCore argument to
        /// that type, and an object of any other class makes the cast throw InvalidCastException
        /// when the reader runs.
        /// </summary>
        void __reg_action__()
        {
            // The lambda is only stored here, not called. Each later invocation runs new again, so
            // every use gets its own object and no instance is shared through this registration.
            // The key is a plain int literal; negative literals are keys just like positive ones.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-711233820,()=> { return new dorlabex.ai.machine.AIAct_FightRobot();},__dl_ai_machine_aiact_fightrobot__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1802804093,()=> { return new dorlabex.ai.machine.AIAct_InitMapIcon();},__dl_ai_machine_aiact_initmapicon__reader);
            // The dorlabex.ai.entity entries follow. Their reader names start with __dl_ai_entity_
            // to mirror that namespace, which keeps them distinct from readers for game.ai.entity
            // or game.ai.machine classes.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1443055504,()=> { return new dorlabex.ai.entity.AIAct_AddVisibilityAux();},__dl_ai_entity_aiact_addvisibilityaux__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1325537400,()=> { return new dorlabex.ai.entity.AIAct_CircleShadown();},__dl_ai_entity_aiact_circleshadown__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)157587893,()=> { return new dorlabex.ai.entity.AIAct_InitHudLabel();},__dl_ai_entity_aiact_inithudlabel__reader);
            // The ClientAct classes in dorlabex.ai.entity each have their own reader. Several of
            // them read only priority, while AutoChase, AutoSkill and AutoTarget read extra enum
            // and float fields.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1182895802,()=> { return new dorlabex.ai.entity.ClientAct_AutoBackCenter();},__dl_ai_entity_clientact_autobackcenter__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1639043728,()=> { return new dorlabex.ai.entity.ClientAct_AutoChase();},__dl_ai_entity_clientact_autochase__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1386714318,()=> { return new dorlabex.ai.entity.ClientAct_AutoPickDrop();},__dl_ai_entity_clientact_autopickdrop__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1509904618,()=> { return new dorlabex.ai.entity.ClientAct_AutoPingCenter();},__dl_ai_entity_clientact_autopingcenter__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1448128683,()=> { return new dorlabex.ai.entity.ClientAct_AutoSearchDrop();},__dl_ai_entity_clientact_autosearchdrop__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-354162053,()=> { return new dorlabex.ai.entity.ClientAct_AutoSkill();},__dl_ai_entity_clientact_autoskill__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-6270128,()=> { return new dorlabex.ai.entity.ClientAct_AutoSpecific();},__dl_ai_entity_clientact_autospecific__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)360190071,()=> { return new dorlabex.ai.entity.ClientAct_AutoTarget();},__dl_ai_entity_clientact_autotarget__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)2029087227,()=> { return new dorlabex.ai.entity.ClientAct_DisplayAutoRange();},__dl_ai_entity_clientact_displayautorange__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1704376108,()=> { return new dorlabex.ai.entity.ClientAct_SkillChase();},__dl_ai_entity_clientact_skillchase__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-2082903911,()=> { return new dorlabex.ai.entity.HostAct_SearchFightTarget();},__dl_ai_entity_hostact_searchfighttarget__reader);
            // The PetAct registrations use the same three-part call. PetAct_AutoChase has the same
            // field layout as the two ClientAct chase readers, but it is served by its own reader
            // method.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1546812740,()=> { return new dorlabex.ai.entity.PetAct_AutoChase();},__dl_ai_entity_petact_autochase__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1794774713,()=> { return new dorlabex.ai.entity.PetAct_AutoSkill();},__dl_ai_entity_petact_autoskill__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1163122457,()=> { return new dorlabex.ai.entity.PetAct_HasTarget();},__dl_ai_entity_petact_hastarget__reader);
            // From here, the pure.stateMachine.builtin action classes are registered. Their reader
            // names begin with __pure_statemachine_builtin_ and follow the same lower-case
            // spelling of namespace and class.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1419543335,()=> { return new pure.stateMachine.builtin.CpxAct_BlockOnParameter();},__pure_statemachine_builtin_cpxact_blockonparameter__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1851804735,()=> { return new pure.stateMachine.builtin.CpxAct_DebugScope();},__pure_statemachine_builtin_cpxact_debugscope__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1558363373,()=> { return new pure.stateMachine.builtin.CpxAct_Delay();},__pure_statemachine_builtin_cpxact_delay__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-2036779954,()=> { return new pure.stateMachine.builtin.CpxAct_Lua();},__pure_statemachine_builtin_cpxact_lua__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-777406281,()=> { return new pure.stateMachine.builtin.CpxAct_Nothing();},__pure_statemachine_builtin_cpxact_nothing__reader);
            // CpxAct_Parallel's reader reads two more ints after priority, so its record is longer
            // than those of the single-int builtins around it.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)70218443,()=> { return new pure.stateMachine.builtin.CpxAct_Parallel();},__pure_statemachine_builtin_cpxact_parallel__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1144926262,()=> { return new pure.stateMachine.builtin.CpxAct_ParallelSelector();},__pure_statemachine_builtin_cpxact_parallelselector__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)972681064,()=> { return new pure.stateMachine.builtin.CpxAct_RandomSequence();},__pure_statemachine_builtin_cpxact_randomsequence__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-472136580,()=> { return new pure.stateMachine.builtin.CpxAct_RewindParameter();},__pure_statemachine_builtin_cpxact_rewindparameter__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)90388643,()=> { return new pure.stateMachine.builtin.CpxAct_Selector();},__pure_statemachine_builtin_cpxact_selector__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)248364165,()=> { return new pure.stateMachine.builtin.CpxAct_Sequence();},__pure_statemachine_builtin_cpxact_sequence__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1341717733,()=> { return new pure.stateMachine.builtin.CpxAct_SetInited();},__pure_statemachine_builtin_cpxact_setinited__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)807188332,()=> { return new pure.stateMachine.builtin.CpxAct_SetParameter();},__pure_statemachine_builtin_cpxact_setparameter__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)199312851,()=> { return new pure.stateMachine.builtin.CpxAct_SubControl();},__pure_statemachine_builtin_cpxact_subcontrol__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)101841068,()=> { return new pure.stateMachine.builtin.CpxAct_RandomElement();},__pure_statemachine_builtin_cpxact_randomelement__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1344376568,()=> { return new pure.stateMachine.builtin.CpxAct_Repeat();},__pure_statemachine_builtin_cpxact_repeat__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)786244089,()=> { return new pure.stateMachine.builtin.CpxAct_UntilFailure();},__pure_statemachine_builtin_cpxact_untilfailure__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)5648498,()=> { return new pure.stateMachine.builtin.CpxAct_UntilSuccess();},__pure_statemachine_builtin_cpxact_untilsuccess__reader);
            // The game.ai.machine action classes follow. Each reader name is the namespace and
            // class in lower case, with dots replaced by underscores and wrapped in double
            // underscores and __reader. That naming is how a Register line is matched by eye to
            // its reader below.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)555411170,()=> { return new game.ai.machine.AIAct_AssistCheckDistance();},__game_ai_machine_aiact_assistcheckdistance__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-562253808,()=> { return new game.ai.machine.AIAct_AssistFollowDead();},__game_ai_machine_aiact_assistfollowdead__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1480472080,()=> { return new game.ai.machine.AIAct_BuffBlind();},__game_ai_machine_aiact_buffblind__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1481268795,()=> { return new game.ai.machine.AIAct_BuffChaos();},__game_ai_machine_aiact_buffchaos__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1229757627,()=> { return new game.ai.machine.AIAct_BuffFrozen();},__game_ai_machine_aiact_bufffrozen__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1477792827,()=> { return new game.ai.machine.AIAct_BuffVertigo();},__game_ai_machine_aiact_buffvertigo__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1343976595,()=> { return new game.ai.machine.AIAct_AdjustSkillRange();},__game_ai_machine_aiact_adjustskillrange__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1159434957,()=> { return new game.ai.machine.AIAct_Chase();},__game_ai_machine_aiact_chase__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)874636684,()=> { return new game.ai.machine.AIAct_FollowTarget();},__game_ai_machine_aiact_followtarget__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)480700746,()=> { return new game.ai.machine.AIAct_ClientHost();},__game_ai_machine_aiact_clienthost__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-2062696131,()=> { return new game.ai.machine.AIAct_ClientPet();},__game_ai_machine_aiact_clientpet__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-244013845,()=> { return new game.ai.machine.AIAct_FollowPosition();},__game_ai_machine_aiact_followposition__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)271083679,()=> { return new game.ai.machine.AIAct_NotifyMove();},__game_ai_machine_aiact_notifymove__reader);
            // The ClientAct classes in game.ai.machine sit in a different namespace from the
            // ClientAct classes in dorlabex.ai.entity above, and the reader name prefix keeps the
            // two sets apart.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1471081413,()=> { return new game.ai.machine.ClientAct_Attack();},__game_ai_machine_clientact_attack__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1802640683,()=> { return new game.ai.machine.ClientAct_IOAttack();},__game_ai_machine_clientact_ioattack__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-2091024728,()=> { return new game.ai.machine.ClientAct_KeepManual();},__game_ai_machine_clientact_keepmanual__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1182349680,()=> { return new game.ai.machine.ClientAct_TerrainCheck();},__game_ai_machine_clientact_terraincheck__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1334637747,()=> { return new game.ai.machine.AIAct_AddPrefab();},__game_ai_machine_aiact_addprefab__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-2075907952,()=> { return new game.ai.machine.AIAct_Attack();},__game_ai_machine_aiact_attack__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)831403005,()=> { return new game.ai.machine.AIAct_BlockBySceneMode();},__game_ai_machine_aiact_blockbyscenemode__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-2000182898,()=> { return new game.ai.machine.AIAct_BlockOnBuff();},__game_ai_machine_aiact_blockonbuff__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1589782753,()=> { return new game.ai.machine.AIAct_BlockOnFoceMove();},__game_ai_machine_aiact_blockonfocemove__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1820289529,()=> { return new game.ai.machine.AIAct_BlockOnMode();},__game_ai_machine_aiact_blockonmode__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1939822748,()=> { return new game.ai.machine.AIAct_ClearAttackVO();},__game_ai_machine_aiact_clearattackvo__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-302647973,()=> { return new game.ai.machine.AIAct_HasAttackVO();},__game_ai_machine_aiact_hasattackvo__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-219815448,()=> { return new game.ai.machine.AIAct_InitCameraFollow();},__game_ai_machine_aiact_initcamerafollow__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)743852935,()=> { return new game.ai.machine.AIAct_InitChildRenderer();},__game_ai_machine_aiact_initchildrenderer__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)60363947,()=> { return new game.ai.machine.AIAct_InitFogExplorer();},__game_ai_machine_aiact_initfogexplorer__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)63509628,()=> { return new game.ai.machine.AIAct_InitLabel();},__game_ai_machine_aiact_initlabel__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1972087655,()=> { return new game.ai.machine.AIAct_InitPathDash();},__game_ai_machine_aiact_initpathdash__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)612386655,()=> { return new game.ai.machine.AIAct_InitPathGuide();},__game_ai_machine_aiact_initpathguide__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-600744389,()=> { return new game.ai.machine.AIAct_InitRenderer();},__game_ai_machine_aiact_initrenderer__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)3273774,()=> { return new game.ai.machine.AIAct_Jump();},__game_ai_machine_aiact_jump__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)2013865858,()=> { return new game.ai.machine.AIAct_OnHit();},__game_ai_machine_aiact_onhit__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1994578609,()=> { return new game.ai.machine.AIAct_OnKill();},__game_ai_machine_aiact_onkill__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)2014407730,()=> { return new game.ai.machine.AIAct_Panel();},__game_ai_machine_aiact_panel__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1180305622,()=> { return new game.ai.machine.AIAct_PartOff();},__game_ai_machine_aiact_partoff__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1234943838,()=> { return new game.ai.machine.AIAct_PathFinder();},__game_ai_machine_aiact_pathfinder__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-404579167,()=> { return new game.ai.machine.AIAct_PathSourcePickup();},__game_ai_machine_aiact_pathsourcepickup__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-2020257465,()=> { return new game.ai.machine.AIAct_RemoveTarget();},__game_ai_machine_aiact_removetarget__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-273327118,()=> { return new game.ai.machine.AIAct_RemoveTargetOnRelation();},__game_ai_machine_aiact_removetargetonrelation__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)8957396,()=> { return new game.ai.machine.AIAct_SearchPickTarget();},__game_ai_machine_aiact_searchpicktarget__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1046523029,()=> { return new game.ai.machine.AIAct_SearchTarget();},__game_ai_machine_aiact_searchtarget__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-765862662,()=> { return new game.ai.machine.AIAct_SetAnimator();},__game_ai_machine_aiact_setanimator__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1326299826,()=> { return new game.ai.machine.AIAct_SetInteractive();},__game_ai_machine_aiact_setinteractive__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)274940994,()=> { return new game.ai.machine.AIAct_SetVisible();},__game_ai_machine_aiact_setvisible__reader);
            // The HostAct classes are registered as one run. Among their readers in this file,
            // only the TaskGo classes read anything beyond priority.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)99125452,()=> { return new game.ai.machine.HostAct_Dead();},__game_ai_machine_hostact_dead__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)356713947,()=> { return new game.ai.machine.HostAct_DetectFocus();},__game_ai_machine_hostact_detectfocus__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-540446373,()=> { return new game.ai.machine.HostAct_DetectSurround();},__game_ai_machine_hostact_detectsurround__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-607820229,()=> { return new game.ai.machine.HostAct_FarawayTarget();},__game_ai_machine_hostact_farawaytarget__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1248653321,()=> { return new game.ai.machine.HostAct_HostExecuted();},__game_ai_machine_hostact_hostexecuted__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1145245162,()=> { return new game.ai.machine.HostAct_InitHost();},__game_ai_machine_hostact_inithost__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1015024502,()=> { return new game.ai.machine.HostAct_IOAttack();},__game_ai_machine_hostact_ioattack__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)538910091,()=> { return new game.ai.machine.HostAct_IOClickMove();},__game_ai_machine_hostact_ioclickmove__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)922078335,()=> { return new game.ai.machine.HostAct_IOMove();},__game_ai_machine_hostact_iomove__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-727194427,()=> { return new game.ai.machine.HostAct_IOOrient();},__game_ai_machine_hostact_ioorient__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1531834163,()=> { return new game.ai.machine.HostAct_LookAtAttackVO();},__game_ai_machine_hostact_lookatattackvo__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)775767270,()=> { return new game.ai.machine.HostAct_MarkIOTime();},__game_ai_machine_hostact_markiotime__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-2056512034,()=> { return new game.ai.machine.HostAct_MovePath();},__game_ai_machine_hostact_movepath__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1514936749,()=> { return new game.ai.machine.HostAct_MovePush();},__game_ai_machine_hostact_movepush__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1847419144,()=> { return new game.ai.machine.HostAct_MovePushPath();},__game_ai_machine_hostact_movepushpath__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1589905659,()=> { return new game.ai.machine.HostAct_MoveToTarget();},__game_ai_machine_hostact_movetotarget__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)752863882,()=> { return new game.ai.machine.HostAct_PickDrops();},__game_ai_machine_hostact_pickdrops__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)754063047,()=> { return new game.ai.machine.HostAct_ResetAutoMode();},__game_ai_machine_hostact_resetautomode__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-241012300,()=> { return new game.ai.machine.HostAct_SetTargetSelected();},__game_ai_machine_hostact_settargetselected__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1207778194,()=> { return new game.ai.machine.HostAct_Stand();},__game_ai_machine_hostact_stand__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-680042163,()=> { return new game.ai.machine.HostAct_TalkNpc();},__game_ai_machine_hostact_talknpc__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1402129625,()=> { return new game.ai.machine.HostAct_TeleportScene();},__game_ai_machine_hostact_teleportscene__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)366960401,()=> { return new game.ai.machine.HostAct_TimeOverIO();},__game_ai_machine_hostact_timeoverio__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1811976821,()=> { return new game.ai.machine.HostAct_ClearTask();},__game_ai_machine_hostact_cleartask__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)59889735,()=> { return new game.ai.machine.HostAct_SetTaskStatus();},__game_ai_machine_hostact_settaskstatus__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1546504862,()=> { return new game.ai.machine.HostAct_TaskGoEntity();},__game_ai_machine_hostact_taskgoentity__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1577548056,()=> { return new game.ai.machine.HostAct_TaskGoPosition();},__game_ai_machine_hostact_taskgoposition__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)516889389,()=> { return new game.ai.machine.HostAct_TaskGoScene();},__game_ai_machine_hostact_taskgoscene__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1643165901,()=> { return new game.ai.machine.AIAct_BackActionTree();},__game_ai_machine_aiact_backactiontree__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)975954305,()=> { return new game.ai.machine.AIAct_BackBirthPlace();},__game_ai_machine_aiact_backbirthplace__reader);
            // AIAct_CallHelp is the only entry in this file registered with null in place of a
            // reader, so no field-reading method is passed for this key. What CpxMachineFactory
            // does with a null reader is decided inside Register.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)704161233,()=> { return new game.ai.machine.AIAct_CallHelp();},null);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1667622994,()=> { return new game.ai.machine.AIAct_CallPolice();},__game_ai_machine_aiact_callpolice__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1043685384,()=> { return new game.ai.machine.AIAct_Flee();},__game_ai_machine_aiact_flee__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1043632301,()=> { return new game.ai.machine.AIAct_Help();},__game_ai_machine_aiact_help__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)320539021,()=> { return new game.ai.machine.AIAct_Investage();},__game_ai_machine_aiact_investage__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-118562506,()=> { return new game.ai.machine.AIAct_ReceiveMessage();},__game_ai_machine_aiact_receivemessage__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)428135437,()=> { return new game.ai.machine.AIAct_RunActionTree();},__game_ai_machine_aiact_runactiontree__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)858843747,()=> { return new game.ai.machine.AIAct_SelectSkill();},__game_ai_machine_aiact_selectskill__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1597437907,()=> { return new game.ai.machine.AIAct_SetMode();},__game_ai_machine_aiact_setmode__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)2018305824,()=> { return new game.ai.machine.AIAct_Think();},__game_ai_machine_aiact_think__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1928478437,()=> { return new game.ai.machine.AIAct_WaitRebirth();},__game_ai_machine_aiact_waitrebirth__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-865881772,()=> { return new game.ai.machine.AIAct_WaitTargetRebirth();},__game_ai_machine_aiact_waittargetrebirth__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1739309862,()=> { return new game.ai.machine.AIAct_ListernClientMove();},__game_ai_machine_aiact_listernclientmove__reader);
            // The scene actions from game.scene come next, with the same three-part call. Every
            // scene reader in this file reads only the priority int.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1847647243,()=> { return new game.scene.SceneAct_CallEmpty();},__game_scene_sceneact_callempty__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1240701347,()=> { return new game.scene.SceneAct_CallLoaded();},__game_scene_sceneact_callloaded__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)254505149,()=> { return new game.scene.SceneAct_CallStart();},__game_scene_sceneact_callstart__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)704295258,()=> { return new game.scene.SceneAct_ClearEntity();},__game_scene_sceneact_clearentity__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1321589169,()=> { return new game.scene.SceneAct_ClearFinal();},__game_scene_sceneact_clearfinal__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1753806744,()=> { return new game.scene.SceneAct_DestroyPrev();},__game_scene_sceneact_destroyprev__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-649133147,()=> { return new game.scene.SceneAct_InitStarter();},__game_scene_sceneact_initstarter__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1183834121,()=> { return new game.scene.SceneAct_LastLoadAction();},__game_scene_sceneact_lastloadaction__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)2143047800,()=> { return new game.scene.SceneAct_LoadScene();},__game_scene_sceneact_loadscene__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1988190451,()=> { return new game.scene.SceneAct_TransitionHide();},__game_scene_sceneact_transitionhide__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1311592050,()=> { return new game.scene.SceneAct_TransitionShow();},__game_scene_sceneact_transitionshow__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1064393071,()=> { return new game.scene.SceneAct_UnloadScene();},__game_scene_sceneact_unloadscene__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1514250310,()=> { return new game.scene.SceneAct_UnlockSound();},__game_scene_sceneact_unlocksound__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-617299228,()=> { return new game.scene.SceneAct_WaitCharacter();},__game_scene_sceneact_waitcharacter__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)924813944,()=> { return new game.scene.SceneAct_ClearMemory();},__game_scene_sceneact_clearmemory__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-2004284999,()=> { return new game.scene.SceneAct_PurgeAssetBundle();},__game_scene_sceneact_purgeassetbundle__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-735836399,()=> { return new game.scene.SceneAct_UnloadUnusedAsset();},__game_scene_sceneact_unloadunusedasset__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1395610344,()=> { return new game.scene.SceneAct_ClosePanel();},__game_scene_sceneact_closepanel__reader);
            // This is the last action entry. New action types can be appended after it without
            // changing any existing key, lambda or reader.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1590359980,()=> { return new game.scene.SceneAct_OpenPanel();},__game_scene_sceneact_openpanel__reader);
        }
        /// <summary>
        /// Registers condition node types with the same key, lambda and reader shape as the
        /// actions. The classes come from pure.stateMachine.builtin and from game.ai.machine, where
        /// they are split across the client, condition.npc, condition.host and condition.core
        /// namespaces. The reader for each class is named after its full namespace path.
        /// </summary>
        void __reg_condition__()
        {
            // The builtin condition classes come first. The condition readers in this file read a
            // bool and a string, with no priority int.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1371750136,()=> { return new pure.stateMachine.builtin.CpxCondition_And();},__pure_statemachine_builtin_cpxcondition_and__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1202668847,()=> { return new pure.stateMachine.builtin.CpxCondition_Any();},__pure_statemachine_builtin_cpxcondition_any__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-108400545,()=> { return new pure.stateMachine.builtin.CpxCondition_IsCpxInited();},__pure_statemachine_builtin_cpxcondition_iscpxinited__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)526835715,()=> { return new pure.stateMachine.builtin.CpxCondition_Lua();},__pure_statemachine_builtin_cpxcondition_lua__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1202675550,()=> { return new pure.stateMachine.builtin.CpxCondition_Or();},__pure_statemachine_builtin_cpxcondition_or__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1409768428,()=> { return new pure.stateMachine.builtin.CpxCondition_Parameter();},__pure_statemachine_builtin_cpxcondition_parameter__reader);
            // The ClientCon classes live directly in game.ai.machine, unlike the AICon classes
            // below, which sit in nested condition namespaces.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1774751182,()=> { return new game.ai.machine.ClientCon_IsAutoMode();},__game_ai_machine_clientcon_isautomode__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-933980416,()=> { return new game.ai.machine.ClientCon_IsForceMove();},__game_ai_machine_clientcon_isforcemove__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)854279659,()=> { return new game.ai.machine.ClientCon_IsOperateMode();},__game_ai_machine_clientcon_isoperatemode__reader);
            // For classes in nested namespaces such as condition.npc, every namespace segment is
            // spelled out in the reader name. That makes these names longer but still unique per
            // class.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)385688924,()=> { return new game.ai.machine.condition.npc.AICon_HasActionTree();},__game_ai_machine_condition_npc_aicon_hasactiontree__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1277554487,()=> { return new game.ai.machine.condition.npc.AICon_InChaseArea();},__game_ai_machine_condition_npc_aicon_inchasearea__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)2127725562,()=> { return new game.ai.machine.condition.npc.AICon_InMode();},__game_ai_machine_condition_npc_aicon_inmode__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-917480411,()=> { return new game.ai.machine.condition.host.AICon_HasTask();},__game_ai_machine_condition_host_aicon_hastask__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1207378673,()=> { return new game.ai.machine.condition.host.AICon_HasAnyTask();},__game_ai_machine_condition_host_aicon_hasanytask__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)366980440,()=> { return new game.ai.machine.condition.host.AICon_IsIOFire();},__game_ai_machine_condition_host_aicon_isiofire__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)367194867,()=> { return new game.ai.machine.condition.host.AICon_IsIOMove();},__game_ai_machine_condition_host_aicon_isiomove__reader);
            // The condition.core classes are registered last within the condition group.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1325559470,()=> { return new game.ai.machine.condition.core.AICon_DistanceCheck();},__game_ai_machine_condition_core_aicon_distancecheck__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1366352042,()=> { return new game.ai.machine.condition.core.AICon_DistanceToHost();},__game_ai_machine_condition_core_aicon_distancetohost__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-227030167,()=> { return new game.ai.machine.condition.core.AICon_HasAttackVO();},__game_ai_machine_condition_core_aicon_hasattackvo__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)309070011,()=> { return new game.ai.machine.condition.core.AICon_HasBuff();},__game_ai_machine_condition_core_aicon_hasbuff__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1905559752,()=> { return new game.ai.machine.condition.core.AICon_HasJumpPoint();},__game_ai_machine_condition_core_aicon_hasjumppoint__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-63631324,()=> { return new game.ai.machine.condition.core.AICon_HasMission();},__game_ai_machine_condition_core_aicon_hasmission__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1160753145,()=> { return new game.ai.machine.condition.core.AICon_HasTarget();},__game_ai_machine_condition_core_aicon_hastarget__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1449611205,()=> { return new game.ai.machine.condition.core.AICon_HasTeleport();},__game_ai_machine_condition_core_aicon_hasteleport__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1546807719,()=> { return new game.ai.machine.condition.core.AICon_InSceneSpecialMode();},__game_ai_machine_condition_core_aicon_inscenespecialmode__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)127743697,()=> { return new game.ai.machine.condition.core.AICon_RuntimeParameter();},__game_ai_machine_condition_core_aicon_runtimeparameter__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1527800951,()=> { return new game.ai.machine.condition.core.AICon_Selected();},__game_ai_machine_condition_core_aicon_selected__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1615903078,()=> { return new game.ai.machine.condition.core.AICon_TargetMode();},__game_ai_machine_condition_core_aicon_targetmode__reader);
        }
        /// <summary>
        /// Registers the core building blocks: the action, any and exit states, parameters, the
        /// machine and transitions. These use the two-argument Register overload with only a key
        /// and a reader, so this file gives the factory no constructor for these types.
        /// </summary>
        void __reg_builtin__()
        {
            // The state readers are registered by key and reader alone.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1422950858,__pure_statemachine_machine_cpxstate_action__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)96748,__pure_statemachine_machine_cpxstate_any__reader);
            pure.stateMachine.machine.CpxMachineFactory.Register((int)3127582,__pure_statemachine_machine_cpxstate_exit__reader);
            // Parameters are registered the same way, with a key and a reader but no constructor
            // lambda.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)1954460585,__pure_statemachine_machine_cpxparameter__reader);
            // The machine's own reader is the empty method near the end of this file. For this
            // key, no bytes are consumed from ba and the object passed in stays unchanged.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)825312327,__pure_statemachine_machine_cpxmachine__reader);
            // The transition reader is the longest core layout in this file, with seven values.
            pure.stateMachine.machine.CpxMachineFactory.Register((int)-1724158635,__pure_statemachine_machine_cpxtransition__reader);
        }
        /// <summary>
        /// Every reader has this parameter list. ba is the sequential byte source, sp is a list of
        /// strings handed through to ByteArrayTools.ReadString, and cpx is an already-created
        /// object to fill. Readers return nothing: they set fields on cpx in place and advance ba
        /// by the values they read, so the next read on ba starts right after them.
        /// </summary>
        static void __dl_ai_machine_aiact_fightrobot__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // The cast runs before any read. If cpx has a different runtime type,
            // InvalidCastException is thrown while ba is still at its starting position and no
            // field has been set.
            var p = (dorlabex.ai.machine.AIAct_FightRobot)cpx;
            // In every action reader here, priority is the first value, stored as a single int.
            // For this class it is the only value, so the record ends right after these bytes.
            p.priority = ba.ReadInt();
        }
        static void __dl_ai_machine_aiact_initmapicon__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Layout is int priority, then two strings.
            var p = (dorlabex.ai.machine.AIAct_InitMapIcon)cpx;
            // priority is read first, as in every action reader.
            p.priority = ba.ReadInt();
            // prefab is read before lua. Both are strings read through the same ReadString call,
            // so swapping these two lines would still compile and run but would put each value
            // into the other field.
            p.prefab = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            // The string read with the same sp list is stored in the lua field.
            p.lua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
        }
        static void __dl_ai_entity_aiact_addvisibilityaux__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Layout is an int priority followed by one enum value stored as an int.
            var p = (dorlabex.ai.entity.AIAct_AddVisibilityAux)cpx;
            p.priority = ba.ReadInt();
            // The enum arrives as its underlying int. C# does not validate enum casts, so an int
            // that matches no named VisibleSetting member is stored as is instead of being
            // rejected.
            p.setting = (dorlabex.ai.entity.VisibleSetting)ba.ReadInt();
        }
        static void __dl_ai_entity_aiact_circleshadown__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // This layout mixes three kinds of value: int priority, a string and a float.
            var p = (dorlabex.ai.entity.AIAct_CircleShadown)cpx;
            p.priority = ba.ReadInt();
            // The string sits between the int and the float. radius is read only after these bytes
            // have been consumed, so both ReadString and the IByteReader advance to the following
            // value.
            p.material = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            // radius is a float read with ReadFloat. No range check is made here, so zero or
            // negative values are assigned unchanged.
            p.radius = ba.ReadFloat();
        }
        static void __dl_ai_entity_aiact_inithudlabel__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Layout is int priority, then the prefab string, then the labelName string.
            var p = (dorlabex.ai.entity.AIAct_InitHudLabel)cpx;
            p.priority = ba.ReadInt();
            // prefab is read first and labelName second. Both are strings, so a mismatch in their
            // order between data and code would not raise an error.
            p.prefab = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.labelName = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
        }
        static void __dl_ai_entity_clientact_autobackcenter__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only: this record is a single int.
            var p = (dorlabex.ai.entity.ClientAct_AutoBackCenter)cpx;
            p.priority = ba.ReadInt();
        }
        static void __dl_ai_entity_clientact_autochase__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Layout is int priority, int target, float interval, float threshold. The same four
            // values, in the same order, appear in the ClientAct_SkillChase and PetAct_AutoChase
            // readers. Each of those readers lists the sequence separately, so a change to one
            // does not carry over to the others.
            var p = (dorlabex.ai.entity.ClientAct_AutoChase)cpx;
            p.priority = ba.ReadInt();
            // target is cast from a raw int to game.ai.entity.TargetType without validation.
            p.target = (game.ai.entity.TargetType)ba.ReadInt();
            // interval and threshold are both floats. Neither is checked for range, so any float,
            // including zero, NaN or a negative value, is stored.
            p.interval = ba.ReadFloat();
            p.threshold = ba.ReadFloat();
        }
        static void __dl_ai_entity_clientact_autopickdrop__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only, like the other dorlabex ClientAct readers that carry no settings.
            var p = (dorlabex.ai.entity.ClientAct_AutoPickDrop)cpx;
            p.priority = ba.ReadInt();
        }
        static void __dl_ai_entity_clientact_autopingcenter__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (dorlabex.ai.entity.ClientAct_AutoPingCenter)cpx;
            p.priority = ba.ReadInt();
        }
        static void __dl_ai_entity_clientact_autosearchdrop__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (dorlabex.ai.entity.ClientAct_AutoSearchDrop)cpx;
            p.priority = ba.ReadInt();
        }
        static void __dl_ai_entity_clientact_autoskill__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Layout is int priority, then two enum ints.
            var p = (dorlabex.ai.entity.ClientAct_AutoSkill)cpx;
            p.priority = ba.ReadInt();
            // type is read before npcType. Both are stored as raw ints and cast without checks to
            // EntityType and NpcType.
            p.type = (game.ai.entity.EntityType)ba.ReadInt();
            p.npcType = (game.ai.entity.NpcType)ba.ReadInt();
        }
        static void __dl_ai_entity_clientact_autospecific__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (dorlabex.ai.entity.ClientAct_AutoSpecific)cpx;
            p.priority = ba.ReadInt();
        }
        static void __dl_ai_entity_clientact_autotarget__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Layout is five ints: priority followed by four enum values.
            var p = (dorlabex.ai.entity.ClientAct_AutoTarget)cpx;
            p.priority = ba.ReadInt();
            // The enum order here is targetType, type, relation, npcType.
            // HostAct_SearchFightTarget reads npcType before relation, so the order is specific to
            // each class and these two readers cannot share one routine.
            p.targetType = (game.ai.entity.TargetType)ba.ReadInt();
            p.type = (game.ai.entity.EntityType)ba.ReadInt();
            // relation comes third among the enums in this class.
            p.relation = (game.ai.entity.Relation)ba.ReadInt();
            // npcType is the last value of this record.
            p.npcType = (game.ai.entity.NpcType)ba.ReadInt();
        }
        static void __dl_ai_entity_clientact_displayautorange__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Layout is int priority followed by a single prefab string.
            var p = (dorlabex.ai.entity.ClientAct_DisplayAutoRange)cpx;
            p.priority = ba.ReadInt();
            p.prefab = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
        }
        static void __dl_ai_entity_clientact_skillchase__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Same four-value layout as ClientAct_AutoChase: int, enum int, float, float.
            var p = (dorlabex.ai.entity.ClientAct_SkillChase)cpx;
            p.priority = ba.ReadInt();
            // target reads a TargetType as an int, as in the AutoChase readers.
            p.target = (game.ai.entity.TargetType)ba.ReadInt();
            p.interval = ba.ReadFloat();
            p.threshold = ba.ReadFloat();
        }
        static void __dl_ai_entity_hostact_searchfighttarget__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Layout is int priority, three enum ints and a final bool.
            var p = (dorlabex.ai.entity.HostAct_SearchFightTarget)cpx;
            p.priority = ba.ReadInt();
            // The enum order here is entityType, npcType, relation. This differs from
            // ClientAct_AutoTarget, which reads relation before npcType.
            p.entityType = (game.ai.entity.EntityType)ba.ReadInt();
            p.npcType = (game.ai.entity.NpcType)ba.ReadInt();
            p.relation = (game.ai.entity.Relation)ba.ReadInt();
            // once is read with ReadBool as the last value, after the three enum ints.
            p.once = ba.ReadBool();
        }
        static void __dl_ai_entity_petact_autochase__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // The layout matches the ClientAct chase readers: int priority, enum target, float
            // interval, float threshold.
            var p = (dorlabex.ai.entity.PetAct_AutoChase)cpx;
            p.priority = ba.ReadInt();
            p.target = (game.ai.entity.TargetType)ba.ReadInt();
            p.interval = ba.ReadFloat();
            p.threshold = ba.ReadFloat();
        }
        static void __dl_ai_entity_petact_autoskill__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only: the record is one int.
            var p = (dorlabex.ai.entity.PetAct_AutoSkill)cpx;
            p.priority = ba.ReadInt();
        }
        static void __dl_ai_entity_petact_hastarget__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only: the only field this reader sets is priority.
            var p = (dorlabex.ai.entity.PetAct_HasTarget)cpx;
            p.priority = ba.ReadInt();
        }
        /// <summary>
        /// Like most readers below, this one consumes a single int for priority and nothing else.
        /// The object's other fields keep whatever values they had when the reader was called.
        /// </summary>
        static void __pure_statemachine_builtin_cpxact_debugscope__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.builtin.CpxAct_DebugScope)cpx;
            p.priority = ba.ReadInt();
        }
        static void __pure_statemachine_builtin_cpxact_nothing__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (pure.stateMachine.builtin.CpxAct_Nothing)cpx;
            p.priority = ba.ReadInt();
        }
        static void __pure_statemachine_builtin_cpxact_parallel__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Layout is three ints: priority, maxLoops and returnMode. CpxAct_Sequence uses the
            // identical layout.
            var p = (pure.stateMachine.builtin.CpxAct_Parallel)cpx;
            p.priority = ba.ReadInt();
            // maxLoops is assigned straight from the int. Zero or negative values are not rejected
            // in this reader.
            p.maxLoops = ba.ReadInt();
            // returnMode is cast to pure.database.tree.CompositionReturnMode from a raw int,
            // unchecked like the other enum casts in this file.
            p.returnMode = (pure.database.tree.CompositionReturnMode)ba.ReadInt();
        }
        static void __pure_statemachine_builtin_cpxact_rewindparameter__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (pure.stateMachine.builtin.CpxAct_RewindParameter)cpx;
            p.priority = ba.ReadInt();
        }
        static void __pure_statemachine_builtin_cpxact_sequence__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Same three ints as CpxAct_Parallel: priority, maxLoops, returnMode.
            var p = (pure.stateMachine.builtin.CpxAct_Sequence)cpx;
            p.priority = ba.ReadInt();
            // maxLoops takes any int, including zero or a negative number, because no range check
            // is made here.
            p.maxLoops = ba.ReadInt();
            // The returnMode cast uses the same CompositionReturnMode enum as the parallel reader.
            p.returnMode = (pure.database.tree.CompositionReturnMode)ba.ReadInt();
        }
        static void __pure_statemachine_builtin_cpxact_untilfailure__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (pure.stateMachine.builtin.CpxAct_UntilFailure)cpx;
            p.priority = ba.ReadInt();
        }
        static void __pure_statemachine_builtin_cpxact_untilsuccess__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (pure.stateMachine.builtin.CpxAct_UntilSuccess)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_aiact_assistcheckdistance__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // The game.ai.machine readers from here to the TaskGo group each read just the
            // priority int.
            var p = (game.ai.machine.AIAct_AssistCheckDistance)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_aiact_assistfollowdead__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.AIAct_AssistFollowDead)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_aiact_buffchaos__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.AIAct_BuffChaos)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_aiact_bufffrozen__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.AIAct_BuffFrozen)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_aiact_buffvertigo__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.AIAct_BuffVertigo)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_aiact_adjustskillrange__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.AIAct_AdjustSkillRange)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_aiact_clientpet__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.AIAct_ClientPet)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_aiact_notifymove__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.AIAct_NotifyMove)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_clientact_attack__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.ClientAct_Attack)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_clientact_keepmanual__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.ClientAct_KeepManual)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_aiact_clearattackvo__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.AIAct_ClearAttackVO)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_aiact_initcamerafollow__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.AIAct_InitCameraFollow)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_aiact_jump__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.AIAct_Jump)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_aiact_pathfinder__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.AIAct_PathFinder)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_aiact_pathsourcepickup__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.AIAct_PathSourcePickup)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_aiact_searchpicktarget__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.AIAct_SearchPickTarget)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_hostact_dead__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // The HostAct readers in this run also read only priority, until the TaskGo group.
            var p = (game.ai.machine.HostAct_Dead)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_hostact_inithost__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.HostAct_InitHost)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_hostact_ioorient__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.HostAct_IOOrient)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_hostact_lookatattackvo__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.HostAct_LookAtAttackVO)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_hostact_markiotime__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.HostAct_MarkIOTime)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_hostact_pickdrops__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.HostAct_PickDrops)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_hostact_resetautomode__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.HostAct_ResetAutoMode)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_hostact_talknpc__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.HostAct_TalkNpc)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_hostact_teleportscene__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.HostAct_TeleportScene)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_hostact_cleartask__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.HostAct_ClearTask)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_hostact_taskgoentity__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // TaskGoEntity, TaskGoPosition and TaskGoScene share one layout: int priority, then
            // three strings in the order luaFile, luaEnter, luaExit.
            var p = (game.ai.machine.HostAct_TaskGoEntity)cpx;
            p.priority = ba.ReadInt();
            // All three strings go through ReadString with the shared sp list. Because they have
            // the same type, a change to their order in the data or in the code would misplace
            // values without raising an error.
            p.luaFile = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            // luaEnter is the second of the three strings.
            p.luaEnter = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            // luaExit is the last value of this record.
            p.luaExit = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
        }
        static void __game_ai_machine_hostact_taskgoposition__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Same layout as TaskGoEntity: one int, then three strings.
            var p = (game.ai.machine.HostAct_TaskGoPosition)cpx;
            p.priority = ba.ReadInt();
            // The strings come in the order luaFile, luaEnter, luaExit.
            p.luaFile = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.luaEnter = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.luaExit = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
        }
        static void __game_ai_machine_hostact_taskgoscene__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Same layout as the other two TaskGo readers.
            var p = (game.ai.machine.HostAct_TaskGoScene)cpx;
            p.priority = ba.ReadInt();
            // The strings are read in the same three-string order as the other TaskGo readers.
            p.luaFile = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.luaEnter = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.luaExit = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
        }
        static void __game_ai_machine_aiact_backbirthplace__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.AIAct_BackBirthPlace)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_aiact_investage__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.AIAct_Investage)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_aiact_waitrebirth__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.AIAct_WaitRebirth)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_aiact_waittargetrebirth__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.AIAct_WaitTargetRebirth)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_ai_machine_aiact_listernclientmove__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.ai.machine.AIAct_ListernClientMove)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_scene_sceneact_callempty__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Every scene reader in this file reads only the priority int.
            var p = (game.scene.SceneAct_CallEmpty)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_scene_sceneact_callloaded__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.scene.SceneAct_CallLoaded)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_scene_sceneact_callstart__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.scene.SceneAct_CallStart)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_scene_sceneact_clearentity__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.scene.SceneAct_ClearEntity)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_scene_sceneact_clearfinal__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.scene.SceneAct_ClearFinal)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_scene_sceneact_destroyprev__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.scene.SceneAct_DestroyPrev)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_scene_sceneact_loadscene__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.scene.SceneAct_LoadScene)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_scene_sceneact_transitionhide__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.scene.SceneAct_TransitionHide)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_scene_sceneact_unloadscene__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.scene.SceneAct_UnloadScene)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_scene_sceneact_unlocksound__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.scene.SceneAct_UnlockSound)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_scene_sceneact_waitcharacter__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.scene.SceneAct_WaitCharacter)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_scene_sceneact_clearmemory__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.scene.SceneAct_ClearMemory)cpx;
            p.priority = ba.ReadInt();
        }
        static void __game_scene_sceneact_purgeassetbundle__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Priority only.
            var p = (game.scene.SceneAct_PurgeAssetBundle)cpx;
            p.priority = ba.ReadInt();
        }
        static void __pure_statemachine_builtin_cpxcondition_any__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // The condition readers here read no priority. Each record starts with a bool,
            // useReplace, followed by the string replaceLua.
            var p = (pure.stateMachine.builtin.CpxCondition_Any)cpx;
            // useReplace is read with ReadBool as the first value.
            p.useReplace = ba.ReadBool();
            // replaceLua is read whether useReplace came out true or false, so the string is part
            // of every record of this type.
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
        }
        static void __game_ai_machine_condition_core_aicon_hasjumppoint__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Same bool-then-string layout as CpxCondition_Any.
            var p = (game.ai.machine.condition.core.AICon_HasJumpPoint)cpx;
            p.useReplace = ba.ReadBool();
            // replaceLua is read regardless of useReplace.
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
        }
        static void __game_ai_machine_condition_core_aicon_hasteleport__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // Same bool-then-string layout as the other condition readers in this file.
            var p = (game.ai.machine.condition.core.AICon_HasTeleport)cpx;
            p.useReplace = ba.ReadBool();
            // replaceLua is read regardless of useReplace.
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
        }
        /// <summary>
        /// The body is empty and does not cast cpx, so the method accepts a CpxCore of any runtime
        /// type without throwing and leaves both ba and cpx untouched.
        /// </summary>
        static void __pure_statemachine_machine_cpxmachine__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
        }
        /// <summary>
        /// Reads seven values: an int select mode, three bools, an int check mode, an int priority
        /// and a final bool. Unlike the action readers, priority is the sixth value here, not the
        /// first.
        /// </summary>
        static void __pure_statemachine_machine_cpxtransition__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            // The transition reader casts to pure.stateMachine.machine.CpxTransition, the same
            // type registered under this key in __reg_builtin__.
            var p = (pure.stateMachine.machine.CpxTransition)cpx;
            // selectMode is a nested enum of CpxTransition, cast from a raw int without
            // validation.
            p.selectMode = (pure.stateMachine.machine.CpxTransition.SelectMode)ba.ReadInt();
            // Three bools follow back to back. Their relative order is part of the layout, so
            // swapping two of these lines would compile and read without error but would exchange
            // the flags' values.
            p.useDefaultParameter = ba.ReadBool();
            // canTransferToSelf is the second of the three bools.
            p.canTransferToSelf = ba.ReadBool();
            // onewayLock is the third of the three bools.
            p.onewayLock = ba.ReadBool();
            // checkMode is another nested CpxTransition enum, read as a raw int after the three
            // bools.
            p.checkMode = (pure.stateMachine.machine.CpxTransition.CheckMode)ba.ReadInt();
            // priority comes after both mode enums in this layout.
            p.priority = ba.ReadInt();
            // force is the last value of a transition record.
            p.force = ba.ReadBool();
        }
    }
}
