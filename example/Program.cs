using System;
using GRV11;

namespace Objects3D.Example
{
    /// <summary>
    /// The game's server and client in one run: each message is made by one side and read back by
    /// the other, which prints what it read.
    /// </summary>
    public class Program
    {
        static String Show(Coordinate ACoordinate)
        {
            return String.Format("({0}, {1}, {2})", ACoordinate.X, ACoordinate.Y, ACoordinate.Z);
        }
        public static void Main()
        {
            Int32 Time = 0, Stamp = 0, Number = 0;
            Byte ID = 0;
            // Server: a world of two cubes, the second moved, turned, scaled and turning.
            ServerCube[] World = { new ServerCube(), new ServerCube() };
            World[1].Cube.ID = 1;
            World[1].Cube.Pos = new Coordinate(10, 0, 0);
            World[1].Cube.Rot = new Coordinate(0, Coordinate.DegToRad(45), 0);
            World[1].Cube.Scale = new Coordinate(2, 1, 2);
            World[1].RotSpeed = new Coordinate(0, 0.1f, 0);
            ServerCube[] Map = null;
            Network.SetServerCubes(Network.GetServerCubes(World, ++Time), ref Map, ref Stamp);
            Console.WriteLine("MAP {0}: {1} cubes; cube {2} at {3}, turning by {4}", Stamp, Map.Length, Map[1].Cube.ID, Show(Map[1].Cube.Pos), Show(Map[1].RotSpeed));
            Cube[] Cubes = null;
            Network.SetCubes(Network.GetServerCubesAsCubes(World, ++Time), ref Cubes, ref Stamp);
            Console.WriteLine("WLD {0}: {1} cubes; cube {2} at {3}, rotation {4}, scale {5}", Stamp, Cubes.Length, Cubes[1].ID, Show(Cubes[1].Pos), Show(Cubes[1].Rot), Show(Cubes[1].Scale));
            // The join: the client's NTR, the server's ACK, then NEW.
            Network.SetEnter(Network.GetEnter(new Random().Next(), ++Time), ref Number, ref Stamp);
            Console.WriteLine("NTR {0}: random {1}", Stamp, Number);
            Network.SetAcknowledge(Network.GetAcknowledge(Number, 1, ++Time), ref Number, ref ID, ref Stamp);
            Console.WriteLine("ACK {0}: random {1}, ID {2}", Stamp, Number, ID);
            Network.SetNew(Network.GetNew(++Time), ref Stamp);
            Console.WriteLine("NEW {0}", Stamp);
            // Client: two keys pressed and a turn, sent as KEY.
            Controller Keys = new Controller();
            Keys.ID = ID;
            Keys.SetKeyState(ControllerKey.KEY_UP, true);
            Keys.SetKeyState(ControllerKey.KEY_JUMP, true);
            Keys.Rotation = new Coordinate(0, Coordinate.DegToRad(90), 0);
            Controller Received = null;
            Network.SetController(Network.GetController(Keys, ++Time), ref Received, ref Stamp);
            Console.WriteLine("KEY {0}: ID {1}, rotation {2}, pressed:", Stamp, Received.ID, Show(Received.Rotation));
            foreach (ControllerKey Key in Enum.GetValues<ControllerKey>())
                if (Received.GetKeyState(Key)) Console.WriteLine("  {0}", Key);
            // Server: two players, the first at the bottom of cube 1, the second beside it.
            Player[] Players = { new Player(), new Player() };
            Players[0].ID = ID;
            Players[0].Position = new Coordinate(10, -0.5f - Player.Scale, 0);
            Players[1].ID = 2;
            Players[1].Position = new Coordinate(20, -0.5f - Player.Scale, 0);
            Player[] Others = null;
            Network.SetPlayers(Network.GetPlayers(Players, ++Time), ref Others, ref Stamp);
            Single NewY = 0;
            foreach (Player Current in Others)
                Console.WriteLine("PLR {0}: player {1} at {2}, rotation {3}; lands on cube 1: {4}", Stamp, Current.ID, Show(Current.Position), Show(Current.Rotation),
                    Cubes[1].IsInBoundingBox(Current.Position.X, Current.Position.Y, Current.Position.Z, Player.Scale, ref NewY));
            // Client: the drawing, through the renderer's stand-in.
            GR Renderer = new GR();
            foreach (Cube Current in Cubes) Current.Draw(Renderer);
            foreach (Player Current in Others) Current.Draw(Renderer, IntPtr.Zero);
            // The player finishes, then the server ends.
            Network.SetFinish(Network.GetFinish(ID, ++Time), ref ID, ref Stamp);
            Console.WriteLine("FIN {0}: player {1}", Stamp, ID);
            Network.SetEnd(Network.GetEnd(++Time), ref Stamp);
            Console.WriteLine("END {0}", Stamp);
        }
    }
}
