/*
 * Each test builds values in memory, turns them into bytes and reads them back or compares them,
 * so every check runs without a network or a window. Coordinate sits under everything: Cube,
 * Player, Controller and ServerCube carry coordinates, and the Network messages wrap those records
 * behind a header and a stamp. The tests check exact byte layouts and offsets, that a corner or
 * local field survives each way of changing a value, and that a refused packet leaves every ref
 * argument untouched. AssertAt absorbs the float error that rotations leave behind.
 */
using System;
using System.IO;
using GRV11;
using Objects3D;
using Xunit;

namespace Objects3D.Tests
{
    /// <summary>
    /// One test a job of JOBS.md, then the rules and error paths they rest on. One class, so that
    /// the drawing test, which redirects the console, never runs beside another.
    /// </summary>
    public class Objects3DTests
    {
        /// <summary>
        /// Compares each axis rounded to four decimal places, because sine and cosine of 90 degrees
        /// leave small float remainders, so exact equality would fail after any turn.
        /// </summary>
        static void AssertAt(Coordinate ACoordinate, float AX, float AY, float AZ)
        {
            Assert.Equal(AX, ACoordinate.X, 4);
            Assert.Equal(AY, ACoordinate.Y, 4);
            Assert.Equal(AZ, ACoordinate.Z, 4);
        }

        [Fact]
        public void CoordinateTransformsAreUndoneByTheNegativeCall()
        {
            Coordinate c = new Coordinate(1, 2, 3);
            c.Translate(new Coordinate(4, 5, 6), true);
            Assert.True(c.Equals(new Coordinate(5, 7, 9)));
            // The true flag adds the offset and false subtracts it: (1,2,3) plus (4,5,6) gives
            // (5,7,9), and subtracting returns to (1,2,3).
            c.Translate(4, 5, 6, false);
            Assert.True(c.Equals(1, 2, 3));
            // Each axis is multiplied by its own factor and by the shared multiplier: (1*2*1.5,
            // 2*1*1.5, 3*1*1.5) gives (3, 3, 4.5); false divides the same way.
            Assert.True(c.Scale(2, 1, 1, 1.5f, true));
            Assert.True(c.Equals(3, 3, 4.5f));
            Assert.True(c.Scale(2, 1, 1, 1.5f, false));
            Assert.True(c.Equals(1, 2, 3));
            // A zero factor or zero multiplier is refused with false, and the following Equals
            // shows the coordinate was left as it was.
            Assert.False(c.Scale(0, 1, 1, 1, false));
            Assert.False(c.Scale(1, 1, 1, 0, false));
            Assert.True(c.Equals(1, 2, 3));
            c.Rotate(0.3f, 0.5f, 0.7f, true);
            Assert.False(c.Equals(1, 2, 3));
            c.Rotate(0.3f, 0.5f, 0.7f, false);
            // Turning back with false only restores the point within rounding, which is why
            // AssertAt is used here and not Equals.
            AssertAt(c, 1, 2, 3);
            // The positive turn is about Z first, then X.
            c.Assign(1, 0, 0);
            // Traced: (1,0,0) turned 90 degrees about Z becomes (0,1,0), and turning that 90
            // degrees about X gives (0,0,1).
            c.Rotate(Coordinate.DegToRad(90), 0, Coordinate.DegToRad(90), true);
            AssertAt(c, 0, 0, 1);
            Assert.Equal((float)Math.PI, Coordinate.DegToRad(180));
            Assert.Equal(180, Coordinate.RadToDeg((float)Math.PI), 4);
        }

        [Fact]
        public void CoordinateAssignAndSetBytesRaiseOnAssignedOnceWithTheOldValues()
        {
            Coordinate c = new Coordinate(1, 2, 3);
            int count = 0;
            float[] old = null;
            // The handler records how often it runs and which values the coordinate held just
            // before the change.
            c.OnAssigned = (ACoordinate, AOldX, AOldY, AOldZ) => { count++; old = new[] { AOldX, AOldY, AOldZ }; };
            c.Assign(4, 5, 6);
            Assert.Equal(1, count);
            Assert.Equal(new float[] { 1, 2, 3 }, old);
            // A coordinate's bytes are read back at offset 0, and the successful read raises
            // OnAssigned like Assign does, reporting (4,5,6) as the old values.
            Assert.True(c.SetBytes(new Coordinate(7, 8, 9).GetBytes(), 0));
            Assert.Equal(2, count);
            Assert.Equal(new float[] { 4, 5, 6 }, old);
            Assert.True(c.Equals(7, 8, 9));
            // Eleven bytes are too few and offset -1 is out of range, so both reads fail; the
            // count staying at 2 shows a failed read raises nothing.
            Assert.False(c.SetBytes(new byte[11], 0));
            Assert.False(c.SetBytes(new byte[12], -1));
            Assert.Equal(2, count);
        }

        [Fact]
        public void CubeSettersMoveTheCornersOnce()
        {
            Cube cube = new Cube();
            cube.Pos = new Coordinate(10, 0, 0);
            // The default cube has corners at plus or minus 0.5 on each axis, so moving it to
            // (10,0,0) puts corner 0 at (9.5,-0.5,-0.5); a corner moved twice would sit at 19.5.
            AssertAt(cube.Points[0], 9.5f, -0.5f, -0.5f);
            cube = new Cube();
            cube.Scale = new Coordinate(2, 2, 2);
            AssertAt(cube.Points[0], -1, -1, -1);
            cube = new Cube();
            cube.Rot = new Coordinate(0, 0, (float)(Math.PI / 4));
            // Corner 1 starts at (0.5,-0.5,-0.5); turned 45 degrees about Z it becomes x =
            // 0.5*0.7071 + 0.5*0.7071 = 0.7071 and y = 0.5*0.7071 - 0.5*0.7071 = 0.
            AssertAt(cube.Points[1], 0.7071f, 0, -0.5f);
        }

        [Fact]
        public void CubeKeepsItsCornersInWorldSpaceOnEveryPath()
        {
            Cube byAssign = new Cube();
            byAssign.Pos.Assign(10, 0, 0);
            Cube byAxis = new Cube();
            byAxis.Pos.X = 10;
            Cube bySetBytes = new Cube();
            Assert.True(bySetBytes.SetBytes(byAssign.GetBytes(), 0));
            Cube byCubeAssign = new Cube();
            Assert.True(byCubeAssign.Assign(byAssign));
            // Four routes to the same position: Assign on Pos, setting one axis, reading another
            // cube's bytes, and Cube.Assign. Each route must leave the corners in world space.
            foreach (Cube cube in new[] { byAssign, byAxis, bySetBytes, byCubeAssign })
            {
                AssertAt(cube.Points[0], 9.5f, -0.5f, -0.5f);
                // The face table refers to the very corner objects in Points, not copies, so
                // moving a corner also moves every face that uses it.
                Assert.Same(cube.Points[0], cube.Matrix[1, 3]);
            }
        }

        [Fact]
        public void CubeCombinesMoveTurnAndScaleInAnyOrderAndUndoesThem()
        {
            Cube cube = new Cube();
            cube.Pos.Assign(10, 0, 0);
            // The multiplier applies to all three axes on top of the per-axis scale, giving
            // factors of 4, 2 and 2 here.
            cube.ScaleMultiplier = 2;
            cube.Scale.Assign(2, 1, 1);
            cube.Rot.Z = Coordinate.DegToRad(90);
            // (-0.5,-0.5,-0.5) scaled to (-2,-1,-1), turned to (1,-2,-1), moved by 10 on X.
            AssertAt(cube.Points[0], 11, -2, -1);
            // A second turn, about X, undoes the first before it turns again.
            cube.Rot.X = Coordinate.DegToRad(90);
            // Traced from (-2,-1,-1): 90 degrees about Z gives (1,-2,-1), then 90 degrees about X
            // maps (y,z) to (-z,y), giving (1,1,-2), and adding 10 on X gives (11,1,-2).
            AssertAt(cube.Points[0], 11, 1, -2);
            Cube received = new Cube();
            // The receiver rebuilds the same corners from the bytes alone, so position, turn and
            // scale all travel with the cube.
            received.SetBytes(cube.GetBytes(), 0);
            AssertAt(received.Points[0], 11, 1, -2);
            // Assigning a fresh cube undoes the move, both turns and the scale, returning corners
            // 0 and 7 to the opposite ends of the unit cube.
            cube.Assign(new Cube());
            AssertAt(cube.Points[0], -0.5f, -0.5f, -0.5f);
            AssertAt(cube.Points[7], 0.5f, 0.5f, 0.5f);
        }

        [Fact]
        public void IsInBoundingBoxHitsOnlyAtTheBottomOfTheCube()
        {
            Cube cube = new Cube();
            cube.Pos.Assign(10, 20, 30);
            float newY = 99;
            // The lowest corner Y is 19.5, so Y plus the radius must lie from 19 to 20.
            Assert.True(cube.IsInBoundingBox(10.5f, 4, 29.5f, 15, ref newY));
            Assert.Equal(4, newY);
            newY = 99;
            // 5.1 plus 15 is 20.1, above 20; the next two calls miss because X 10.6 and Z 29.4 lie
            // outside 9.5 to 10.5 and 29.5 to 30.5.
            Assert.False(cube.IsInBoundingBox(10, 5.1f, 30, 15, ref newY));
            Assert.False(cube.IsInBoundingBox(10.6f, 4.5f, 30, 15, ref newY));
            Assert.False(cube.IsInBoundingBox(10, 4.5f, 29.4f, 15, ref newY));
            // None of the three misses wrote to newY.
            Assert.Equal(99, newY);
        }

        [Fact]
        public void DrawSendsTheFacesAndTheSphereThroughGR()
        {
            Cube cube = new Cube();
            cube.Pos.Assign(10, 0, 0);
            Player player = new Player();
            player.Position.Assign(1, 2, 3);
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            // GR writes each call to the console, so the output is captured here; the finally
            // block restores the console even when an assertion inside fails, so later output is
            // not lost.
            Console.SetOut(output);
            try
            {
                cube.Draw(null);
                player.Draw(null, IntPtr.Zero);
                // A null renderer makes both Draw calls write nothing at all.
                Assert.Equal("", output.ToString());
                cube.Draw(new GR());
                player.Draw(new GR(), IntPtr.Zero);
            }
            finally
            {
                Console.SetOut(console);
            }
            string[] lines = output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            // One begin line, 24 vertices for six faces of four corners each, one end line, then
            // the player's translate and sphere lines.
            Assert.Equal(28, lines.Length);
            Assert.Equal("glBegin(7)", lines[0]);
            for (int i = 0; i < 24; i++)
            {
                // The vertices come out row by row of the face table, so vertex i is corner i % 4
                // of face i / 4.
                Coordinate vertex = cube.Matrix[i / 4, i % 4];
                Assert.Equal($"glVertex3f({vertex.X}, {vertex.Y}, {vertex.Z})", lines[i + 1]);
            }
            // Interpolating the floats uses the current culture, the same as Console.WriteLine
            // does, so the expected text matches on any machine.
            Assert.Equal($"glVertex3f({9.5f}, {0.5f}, {-0.5f})", lines[1]);
            Assert.Equal("glEnd()", lines[25]);
            // The translate carries the negated player position, (1,2,3) becoming (-1,-2,-3).
            Assert.Equal("glTranslatef(-1, -2, -3)", lines[26]);
            Assert.Equal("gluSphere(0, 15, 24, 24)", lines[27]);
        }

        [Fact]
        public void ControllerKeepsItsKeysAndSendsThemIn20Bytes()
        {
            Controller sent = new Controller();
            sent.ID = 3;
            sent.Rotation.Assign(0.1f, 0.2f, 0.3f);
            sent.SetKeyState(ControllerKey.KEY_JUMP, true);
            sent.SetKeyState(ControllerKey.KEY_UP, true);
            // Key values 7 and -1 lie outside the key bytes; the byte check below shows they set
            // nothing.
            sent.SetKeyState((ControllerKey)7, true);
            sent.SetKeyState((ControllerKey)(-1), true);
            byte[] bytes = sent.GetBytes();
            Assert.Equal(20, bytes.Length);
            Assert.Equal(3, bytes[0]);
            Assert.Equal(sent.Rotation.GetBytes(), bytes[1..13]);
            // Bytes 0 to 12 hold the ID and the rotation, and the last seven hold one byte per
            // key, set to 1 only for the two pressed keys.
            Assert.Equal(new byte[] { 0, 0, 1, 0, 0, 0, 1 }, bytes[13..20]);
            Controller received = new Controller();
            Assert.True(received.SetBytes(bytes, 0));
            Assert.False(received.SetBytes(new byte[19], 0));
            Assert.True(received.GetKeyState(ControllerKey.KEY_JUMP));
            Assert.False(received.GetKeyState(ControllerKey.KEY_LEFT));
            Assert.Equal(bytes, received.GetBytes());
            Controller copy = new Controller();
            copy.SetKeyState(ControllerKey.KEY_ATTACK, true);
            // Assign overwrites every key, so the copy's attack key is cleared and its bytes match
            // the received controller.
            Assert.True(copy.Assign(received));
            Assert.Equal(bytes, copy.GetBytes());
        }

        [Fact]
        public void PlayerSendsIdPositionAndRotationAndKeepsItsLocalFields()
        {
            ServerCube lastCube = new ServerCube();
            Player sent = new Player();
            sent.ID = 2;
            sent.Position.Assign(1, 2, 3);
            sent.Rotation.Assign(4, 5, 6);
            sent.Gravity = 1.5f;
            sent.Jump = true;
            sent.LastCube = lastCube;
            sent.Random = 7;
            sent.Collided = true;
            sent.Finished = true;
            sent.StartJump = true;
            byte[] bytes = sent.GetBytes();
            // The 25 bytes are the ID, the position's 12 bytes and the rotation's 12 bytes.
            Assert.Equal(25, bytes.Length);
            Assert.Equal(2, bytes[0]);
            Assert.Equal(sent.Position.GetBytes(), bytes[1..13]);
            Player received = new Player();
            received.Gravity = 0.5f;
            Assert.True(received.SetBytes(bytes, 0));
            // From offset 1 only 24 bytes remain, one short of a player, so the read fails.
            Assert.False(received.SetBytes(bytes, 1));
            Assert.Equal(bytes, received.GetBytes());
            // Gravity, Jump and LastCube are not in the bytes, so reading a player keeps the
            // receiver's own values.
            Assert.Equal(0.5f, received.Gravity);
            Assert.False(received.Jump);
            Assert.Null(received.LastCube);
            Player copy = new Player();
            Assert.True(copy.Assign(sent));
            Assert.Equal(bytes, copy.GetBytes());
            Assert.Equal(1.5f, copy.Gravity);
            // Assign copies the local fields as well, and it copies LastCube by reference rather
            // than cloning it.
            Assert.Same(lastCube, copy.LastCube);
            Assert.Equal(7, copy.Random);
            Assert.True(copy.Jump && copy.Collided && copy.Finished && copy.StartJump);
        }

        [Fact]
        public void ServerCubeSendsTheCubeThenTheRotationSpeed()
        {
            ServerCube sent = new ServerCube();
            sent.Cube.ID = 4;
            sent.Cube.Pos.Assign(10, 0, 0);
            sent.RotSpeed.Assign(0.1f, 0.2f, 0.3f);
            byte[] bytes = sent.GetBytes();
            Assert.Equal(53, bytes.Length);
            // The cube's 41 bytes come first and the rotation speed's 12 follow, 53 in all.
            Assert.Equal(sent.Cube.GetBytes(), bytes[0..41]);
            Assert.Equal(sent.RotSpeed.GetBytes(), bytes[41..53]);
            ServerCube received = new ServerCube();
            Assert.True(received.SetBytes(bytes, 0));
            Assert.False(received.SetBytes(new byte[52], 0));
            Assert.Equal(bytes, received.GetBytes());
            // Reading a server cube rebuilds the inner cube's corners from its position.
            AssertAt(received.Cube.Points[0], 9.5f, -0.5f, -0.5f);
            ServerCube copy = new ServerCube();
            Assert.True(copy.Assign(sent));
            Assert.Equal(bytes, copy.GetBytes());
        }

        [Fact]
        public void JoinAndEndMessagesGoThereAndBack()
        {
            int random = 0;
            int stamp = 0;
            byte id = 0;
            Assert.True(Network.SetEnter(Network.GetEnter(12345, 100), ref random, ref stamp));
            Assert.Equal((12345, 100), (random, stamp));
            Assert.True(Network.SetAcknowledge(Network.GetAcknowledge(54321, 7, 101), ref random, ref id, ref stamp));
            Assert.Equal((54321, 7, 101), (random, id, stamp));
            Assert.True(Network.SetNew(Network.GetNew(102), ref stamp));
            Assert.Equal(102, stamp);
            Assert.True(Network.SetEnd(Network.GetEnd(103), ref stamp));
            Assert.Equal(103, stamp);
            Assert.True(Network.SetFinish(Network.GetFinish(9, 104), ref id, ref stamp));
            Assert.Equal((9, 104), (id, stamp));
        }

        [Fact]
        public void JoinAndEndMessagesRefuseAnotherHeaderOrAShortPacket()
        {
            int random = 1;
            int stamp = 2;
            byte id = 3;
            // A message of another kind or a cut-short packet is refused with false.
            Assert.False(Network.SetEnter(Network.GetAcknowledge(9, 9, 9), ref random, ref stamp));
            Assert.False(Network.SetEnter(Network.GetEnter(9, 9)[0..10], ref random, ref stamp));
            Assert.False(Network.SetAcknowledge(Network.GetEnter(9, 9), ref random, ref id, ref stamp));
            Assert.False(Network.SetAcknowledge(Network.GetAcknowledge(9, 9, 9)[0..11], ref random, ref id, ref stamp));
            Assert.False(Network.SetNew(Network.GetEnd(9), ref stamp));
            Assert.False(Network.SetNew(Network.GetNew(9)[0..6], ref stamp));
            Assert.False(Network.SetEnd(Network.GetNew(9), ref stamp));
            Assert.False(Network.SetEnd(Network.GetEnd(9)[0..6], ref stamp));
            Assert.False(Network.SetEnd(new byte[2], ref stamp));
            Assert.False(Network.SetFinish(Network.GetEnd(9), ref id, ref stamp));
            Assert.False(Network.SetFinish(Network.GetFinish(9, 9)[0..7], ref id, ref stamp));
            // None of the refused reads changed random, stamp or id.
            Assert.Equal((1, 2, 3), (random, stamp, id));
        }

        [Fact]
        public void KeyMessageCarriesAControllerAndCreatesOneForNull()
        {
            Controller sent = new Controller();
            sent.ID = 5;
            sent.Rotation.Assign(0, 1, 0);
            sent.SetKeyState(ControllerKey.KEY_LEFT, true);
            Controller received = null;
            int stamp = 0;
            // A null controller is created by the read; a later read reuses that same instance.
            Assert.True(Network.SetController(Network.GetController(sent, 200), ref received, ref stamp));
            Assert.Equal(sent.GetBytes(), received.GetBytes());
            Assert.Equal(200, stamp);
            Controller kept = received;
            Assert.True(Network.SetController(Network.GetController(new Controller(), 201), ref received, ref stamp));
            Assert.Same(kept, received);
            // The second read overwrote every key, so the left key sent earlier is cleared.
            Assert.False(received.GetKeyState(ControllerKey.KEY_LEFT));
            Assert.False(Network.SetController(Network.GetController(sent, 202)[0..26], ref received, ref stamp));
            Assert.False(Network.SetController(Network.GetNew(203), ref received, ref stamp));
            // Both refused reads left the stamp and the keys from the last good read.
            Assert.Equal(201, stamp);
            Assert.False(received.GetKeyState(ControllerKey.KEY_LEFT));
        }

        [Fact]
        public void WorldMessagesCarryTheCountAndTheRecords()
        {
            ServerCube[] world = { new ServerCube(), new ServerCube() };
            world[1].Cube.ID = 1;
            world[1].Cube.Pos.Assign(10, 0, 0);
            world[1].RotSpeed.Assign(0, 0.1f, 0);
            int stamp = 0;
            byte[] wld = Network.GetServerCubesAsCubes(world, 300);
            // Byte 7 of a world message holds the cube count, 2 here.
            Assert.Equal(2, wld[7]);
            Assert.Equal(wld, Network.GetCubes(new[] { world[0].Cube, world[1].Cube }, 300));
            Cube[] cubes = null;
            Assert.True(Network.SetCubes(wld, ref cubes, ref stamp));
            Assert.Equal(300, stamp);
            Assert.Equal(world[1].Cube.GetBytes(), cubes[1].GetBytes());
            AssertAt(cubes[1].Points[0], 9.5f, -0.5f, -0.5f);
            Cube[] keptCubes = cubes;
            Cube keptCube = cubes[1];
            // With the same count, the read reuses both the array and each cube in it instead of
            // allocating new ones.
            Assert.True(Network.SetCubes(wld, ref cubes, ref stamp));
            Assert.Same(keptCubes, cubes);
            Assert.Same(keptCube, cubes[1]);
            Assert.False(Network.SetCubes(wld[0..^1], ref cubes, ref stamp));

            byte[] map = Network.GetServerCubes(world, 301);
            ServerCube[] serverCubes = { new ServerCube() };
            // A map message is a different kind from a world message, so SetCubes refuses it.
            Assert.False(Network.SetCubes(map, ref cubes, ref stamp));
            Assert.False(Network.SetServerCubes(map[0..^1], ref serverCubes, ref stamp));
            // The refused, cut-short map left the one-element array in place; the good read
            // replaces it with two cubes.
            Assert.Single(serverCubes);
            Assert.True(Network.SetServerCubes(map, ref serverCubes, ref stamp));
            Assert.Equal(301, stamp);
            Assert.Equal(2, serverCubes.Length);
            Assert.Equal(world[1].GetBytes(), serverCubes[1].GetBytes());

            Player[] sent = { new Player(), new Player() };
            sent[1].ID = 1;
            sent[1].Position.Assign(1, 2, 3);
            byte[] plr = Network.GetPlayers(sent, 302);
            Player[] players = { new Player(), new Player() };
            players[1].Gravity = 2;
            Player keptPlayer = players[1];
            Assert.False(Network.SetPlayers(plr[0..^1], ref players, ref stamp));
            // The refused player message changed no player, so the ID is still 0.
            Assert.Equal(0, players[1].ID);
            Assert.True(Network.SetPlayers(plr, ref players, ref stamp));
            Assert.Equal(302, stamp);
            Assert.Same(keptPlayer, players[1]);
            Assert.Equal(sent[1].GetBytes(), players[1].GetBytes());
            // The same player objects are updated in place, so the local gravity survives while ID
            // and position come from the message.
            Assert.Equal(2, players[1].Gravity);
        }
    }
}
