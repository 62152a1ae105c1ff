// A plain stand-in for GR of GRV11, the OpenGL wrapper that the game's client draws with; the
// renderer is not rebuilt here. It holds only the members that Cube.Draw and Player.Draw call, and
// each writes one line with the call's name and arguments, so a run shows what would be drawn.
using System;

namespace GRV11
{
    public class GR
    {
        public void glBegin(int AMode)
        {
            Console.WriteLine("glBegin({0})", AMode);
        }
        public void glVertex3f(float AX, float AY, float AZ)
        {
            Console.WriteLine("glVertex3f({0}, {1}, {2})", AX, AY, AZ);
        }
        public void glEnd()
        {
            Console.WriteLine("glEnd()");
        }
        public void glTranslatef(float AX, float AY, float AZ)
        {
            Console.WriteLine("glTranslatef({0}, {1}, {2})", AX, AY, AZ);
        }
        public void gluSphere(IntPtr AQuadric, double ARadius, int ASlices, int AStacks)
        {
            Console.WriteLine("gluSphere({0}, {1}, {2}, {3})", AQuadric, ARadius, ASlices, AStacks);
        }
    }
}
