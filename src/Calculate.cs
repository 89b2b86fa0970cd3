/*
 * Small number and vector helpers: the minimum and maximum of a float list, the dot product, the
 * angle between two vectors in degrees, and a perpendicular vector.
 */
using Microsoft.Xna.Framework;
using System;
using System.Linq;

namespace mightymeteors.Files
{
    public class Calculate
    {
        public float Min(params float[] values)
        {
            // At least one value is needed, because LINQ Min and Max throw on an empty sequence.
            return values.Min();
        }

        public float Max(params float[] values)
        {
            return values.Max();
        }


        public float DotProduct(Vector2 vec1, Vector2 vec2)
        {
            return (vec1.X * vec2.X) + (vec1.Y * vec2.Y);
        }

        public float Angle(Vector2 vec1, Vector2 vec2)
        {
            float dotProd   = DotProduct(vec1, vec2);
            float lengthSum = (float)(Math.Sqrt(Math.Pow(vec1.X, 2) + Math.Pow(vec1.Y, 2)) * Math.Sqrt(Math.Pow(vec2.X, 2) + Math.Pow(vec2.Y, 2)));

            // The dot product divided by the product of the lengths gives the cosine. Acos returns
            // 0 to π radians, which becomes 0 to 180 degrees; for example, (1,0) and (0,1) give
            // 90.
            return (float)(Math.Acos(dotProd / lengthSum) * 180.0000 / Math.PI);
        }

        public Vector2 GetNormalVec(Vector2 vec)
        {
            return new Vector2(-vec.Y, vec.X);
        }
    }
}
