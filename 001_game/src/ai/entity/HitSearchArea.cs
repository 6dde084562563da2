/*
 * Tests whether a shield shape overlaps a hit search area. The area is described by a position, an
 * orientation and a sight. `Hit` builds a circle, sector or segment from the sight's shape type,
 * placed at position plus the sight offset, and passes it to the shield's matching overlap test.
 */
using game.mono.range;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.entity
{
    public struct HitSearchArea
    {
        public Vector3 position;
        public float orient;
        public SightData sight;
        public SightShape type
        {
            get { return sight.type; }
        }
        public bool Hit(ShapeShield shield)
        {
            switch (type)
            {
                case SightShape.Round:
                    ShapeCircle circle = new ShapeCircle()
                    {
                        position = position + sight.offset,
                        radius = sight.radius,
                    };
                    return shield.Hit(circle);
                // The sector uses the area's orientation together with the sight's radius and
                // angle.
                case SightShape.Sector:
                    ShapeSector sector = new ShapeSector()
                    {
                        orient = orient,
                        position = position + sight.offset,
                        radius = sight.radius,
                        angle = sight.angle
                    };
                    return shield.Hit(sector);
                // For a line sight, the segment points along `Vector3.forward` rotated by
                // `orient`. The sight's radius is used as its length and its thickness as its
                // width.
                case SightShape.Line:
                    ShapeSegment segment = new ShapeSegment()
                    {
                        position = position + sight.offset,
                        forward = VectorMath.Rotate(Vector3.forward, orient),
                        length = sight.radius,
                        thickness = sight.thickness,
                    };
                    return shield.Hit(segment);
                // Any other sight shape is not supported and throws.
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }
}
