/*
 * Serializable record pairing an entity type and a relation with a color.
 */
using game.ai.entity;
using System;
using UnityEngine;

namespace game.manager {
    [Serializable]
    public struct Outline {
        public EntityType type;
        public Relation relation;
        public Color color;
    }

}
