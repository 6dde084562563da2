/*
 * Registers a binary reader for each of five value types with ByteArrayTools, so that serialized
 * bytes can be rebuilt into ColorMatrix, SightData, PunchPower, TargetObject and ComboVO values.
 * Each reader builds a new instance and pulls its fields from an IByteReader in a fixed order,
 * which has to match the order the data was written in. Init runs the registration once through a
 * static flag, as the other wrappers do.
 */
using game.ai.entity.handler.dnf;
using game.ai.scenetree;
using game.mono.range;
using pure.utils.color;

namespace registerWrap 
{
	public class PropertyWrap 
	{
		private static bool register = false;

		public static void Init()
		{
			if (!register)
			{
				new PropertyWrap().Register();
			}
			register = true;
		}

		private void Register()
		{
            RegProperty();
		}

		internal void RegProperty()
		{
            // Each call ties one reader method to one type through the generic argument.
            pure.refactor.serialize.ByteArrayTools.Register<ColorMatrix>(__colormatrix_wrapper);
            pure.refactor.serialize.ByteArrayTools.Register<SightData>(__sightdata_wrapper);
            pure.refactor.serialize.ByteArrayTools.Register<PunchPower>(__punchpower_wrapper);
            pure.refactor.serialize.ByteArrayTools.Register<TargetObject>(__targetobject_wrapper);
            pure.refactor.serialize.ByteArrayTools.Register<game.ai.machine.vo.ComboVO>(__combovo_wrapper);
		}

        private ColorMatrix __colormatrix_wrapper(pure.refactor.serialize.IByteReader ba, System.Collections.Generic.IList<string> sp)
        {
            // Four floats in the order hue, saturation, brightness, contrast; swapping any two
            // would silently mix up the colour settings.
            var val = new ColorMatrix()
            {
                hue = ba.ReadFloat(),
                saturation = ba.ReadFloat(),
                brightness = ba.ReadFloat(),
                contrast = ba.ReadFloat(),
            };
            
            return val;
        }

        private SightData __sightdata_wrapper(pure.refactor.serialize.IByteReader ba, System.Collections.Generic.IList<string> sp)
        {
            // The shape is read as an int and cast to SightShape, and the cast keeps whatever int
            // was read, even one that no SightShape member names; five floats' worth of fields
            // then follow, ending with a three-component offset.
            var val = new SightData()
            {
                type = (game.mono.range.SightShape)ba.ReadInt(),
                radius = ba.ReadFloat(),
                angle = ba.ReadFloat(),
                thickness = ba.ReadFloat(),
                rotate = ba.ReadFloat(),
                offset = pure.refactor.serialize.ByteArrayTools.ReadVec3(ba),
            };
            
            return val;
        }

        private PunchPower __punchpower_wrapper(pure.refactor.serialize.IByteReader ba, System.Collections.Generic.IList<string> sp)
        {
            // Reads four floats and then two 2D vectors through ReadVec2, so a change of order on
            // either the writing or the reading side shifts every later field.
            var val = new PunchPower()
            {
                power = ba.ReadFloat(),
                maxPower = ba.ReadFloat(),
                duration = ba.ReadFloat(),
                gravity = ba.ReadFloat(),
                angle = pure.refactor.serialize.ByteArrayTools.ReadVec2(ba),
                delayBack = pure.refactor.serialize.ByteArrayTools.ReadVec2(ba),
            };
            
            return val;
        }

        private TargetObject __targetobject_wrapper(pure.refactor.serialize.IByteReader ba, System.Collections.Generic.IList<string> sp)
        {
            // Reads the mode as an int cast to TargetMode, then the id as a plain int.
            var val = new TargetObject()
            {
                mode = (game.ai.scenetree.TargetMode)ba.ReadInt(),
                id = ba.ReadInt(),
            };
            
            return val;
        }

        private game.ai.machine.vo.ComboVO __combovo_wrapper(pure.refactor.serialize.IByteReader ba, System.Collections.Generic.IList<string> sp)
        {
            // Unlike SightData and TargetObject, the type here stays a plain int with no enum
            // cast; the read order is type, id, duration, overlap.
            var val = new game.ai.machine.vo.ComboVO()
            {
                type = ba.ReadInt(),
                id = ba.ReadInt(),
                duration = ba.ReadFloat(),
                overlap = ba.ReadFloat(),
            };
            
            return val;
        }
	}
}
