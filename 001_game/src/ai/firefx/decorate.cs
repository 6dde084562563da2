/*
 * Binds the generic wait, random, until-failure, until-success, never-stop and repeat decorators
 * to fire-effect input and output, and supplies their randomness from the host.
 */
using pure.behavior;
using pure.database.tree;
using pure.assetdb;
using pure.stateMachine;
using game.mono.data;
using System;

namespace game.ai.firefx {

    [Tree("fx:time", ScriptUsage.editor)]
    public sealed class FirefxDeco_Time : BehaviorDeco_Wait<FireFxInput, FireFxOutput> {
        /// <summary>
        /// Random draws come from the host's nextRandom, so each random wait uses the host's
        /// stream.
        /// </summary>
        protected override float GetRandom(FireFxInput input) {
            return input.host.nextRandom;
        }
    }
    
    [Tree("fx:random", ScriptUsage.editor)]
    public sealed class FirefxDeco_Random : BehaviorDeco_Random<FireFxInput, FireFxOutput> {
        protected override float GetRandom(FireFxInput input) {
            return input.host.nextRandom;
        }
    }

    [Tree("fx:untilFailure", ScriptUsage.editor)]
    public sealed class FirefxDeco_UntilFailure : BehaviorDeco_UntilFailure<FireFxInput, FireFxOutput> { }

    [Tree("fx:untilSucess", ScriptUsage.editor)]
    public sealed class FirefxDeco_UntilSuccess : BehaviorDeco_UntilSucess<FireFxInput, FireFxOutput> { }
    
    [Tree("fx:never_stop", ScriptUsage.editor)]
    public sealed class FirefxDeco_NeverStop : BehaviorDeco_NeverStop<FireFxInput, FireFxOutput> { }

    [Tree("fx:repeat", ScriptUsage.editor)]
    public sealed class FirefxDeco_Repeat : BehaviorDeco_Repeat<FireFxInput, FireFxOutput> {
        /// <summary>
        /// Repeat takes a System.Random rather than a single float, so the host's randomSeed object
        /// is passed in directly.
        /// </summary>
        protected override Random GetRandom(FireFxInput input) {
            return input.host.randomSeed;
        }
    }
}
