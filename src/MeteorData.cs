/*
 * Rolls the random attributes of one meteor. It picks a line from 0 to 3 that differs from the
 * previous one and a strength within the given bounds. Speed, angle and armed state then follow
 * from the strength, and there is a one-in-eight chance of being energized. Every value is fixed
 * once the constructor returns and is only read through properties.
 */
using System;

namespace mightymeteors.Files
{
    public class MeteorData
    {
        private int line;
        private int strength;
        private float speed;
        private int angle;

        private bool armed;
        private readonly bool energized;

        /// <summary>
        /// One shared generator is used so that meteors created in quick succession don't get the
        /// same time-based seed and identical rolls.
        /// </summary>
        static readonly Random r = new Random();

        public int Line
        {
            get { return line; }
        }

        public int Strength
        {
            get { return strength; }
        }

        public float Speed
        {
            get { return speed; }
        }

        public int Angle
        {
            get { return angle; }
        }

        public bool Armed
        {
            get { return armed; }
        }

        public bool Energized
        {
            get { return energized; }
        }


        public MeteorData(int prevLine, int minStrength, int maxStrength)
        {
            line = r.Next(0, 4);
            // This rerolls until the line differs from prevLine; a prevLine outside 0–3 never
            // matches, so the first roll stands.
            while (line == prevLine)
                line = r.Next(0, 4);

            // Next leaves out its upper bound, hence the +1: bounds of 2 and 5 give 2 through 5.
            strength = r.Next(minStrength, maxStrength + 1);
            DetermineMeteorAttributesByStrength(strength);

            if (r.Next(0, 8) == 0)
                energized = true;

            else
                energized = false;
        }

        private void DetermineMeteorAttributesByStrength(int s)
        {
            // Strengths outside 1–7 match no case and keep speed 0, angle 0 and armed false.
            switch (s)
            {
                case 1:
                    {
                        speed  = 210;
                        angle  = 0;
                        armed  = false;

                        break;
                    }
                case 2:
                    {
                        speed  = 360;
                        // Next(-12, 12) gives -12 through 11, and CheckAngle then flips the sign
                        // where needed.
                        angle  = r.Next(-12, 12);

                        if (CheckAngle() == true)
                            angle *= -1;

                        armed  = false;

                        break;
                    }
                case 3:
                    {
                        speed  = 240;
                        angle  = r.Next(-12, 12);

                        if (CheckAngle() == true)
                            angle *= -1;

                        armed  = false;

                        break;
                    }
                case 4:
                    {
                        speed  = 270;
                        angle  = 0;
                        armed  = true;

                        break;
                    }
                case 5:
                    {
                        speed  = 360;
                        angle  = angle  = r.Next(-30, 30);

                        if (CheckAngle() == true)
                            angle *= -1;

                        armed  = false;

                        break;
                    }
                case 6:
                    {
                        speed  = 300;
                        angle  = r.Next(-16, 16);

                        if (CheckAngle() == true)
                            angle *= -1;

                        armed  = true;

                        break;
                    }
                case 7:
                    {
                        speed  = 630;
                        angle  = r.Next(-30, 30);

                        if (CheckAngle() == true)
                            angle *= -1;

                        // Next(1, 5) gives 1 to 4, so a strength 7 meteor is armed one time in
                        // four.
                        if (r.Next(1, 5) == 1)
                            armed = true;

                        else armed = false;

                        break;
                    }
            }
        }

        private bool CheckAngle()
        {
            return ((line == 0 && angle < 0) || (line == 3 && angle > 0));
        }
    }
}
