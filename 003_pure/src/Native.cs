/*
 * Declares structs with sequential layout, so each field's order and type fixes its offset when
 * the data is exchanged with native code. It covers a bullet with flags and two positions, a tile
 * grid description, a movement agent, and a one-field step setting. Reordering, adding or retyping
 * a field shifts every later offset.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace pure
{
    namespace physic
    {
        // -----------------------------------------------------------------------------------
        //  Native structure
        // -----------------------------------------------------------------------------------

        [StructLayout(LayoutKind.Sequential)]
        public struct cpp_bullet
        {
            public long id;
            public int triangle;
            /// <summary>
            /// The flags are bytes rather than bool, so each one takes exactly one byte in the
            /// sequential layout.
            /// </summary>
            public byte useGravity;
            public byte useCollide;
            public byte stopped;
            public cpp_vector3 prevPosition;
            public cpp_vector3 position;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct tile_info
        {
            public int col;
            public int row;
            public float size;
            public float dcost;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct cpp_agent
        {
            public Int64 id;
            public int triangle;
            public float weight;
            public float radius;
            public float maxSpeed;
            /// <summary>
            /// Mode is a short and takes two bytes; widening it would move the vectors that follow
            /// it.
            /// </summary>
            public short mode;
            public cpp_vector3 pos;
            public cpp_vector3 velocity;
            
            public cpp_vector3 prefVelocity;
            public float neighborDistance;
            public float timeHorizon;
            public float timeHorizonObst;
            public float obstDistance;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct cpp_rvo
        {
            public float delta;
        }

    }
}
