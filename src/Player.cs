using System;
using GRV11;

namespace Objects3D
{
    /// <summary>
    /// A player is a sphere whose wire form is the ID, the position and the rotation; the physics
    /// and game state fields are kept locally and are never serialized.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// Acceleration of the gravity
        /// </summary>
        public static float Acceleration = 9.81f;
        /// <summary>
        /// Scale of the player
        /// </summary>
        public static Byte Scale = 15;
        /// <summary>
        /// Details of the sphere model
        /// </summary>
        protected static Byte FDetails = 24;
        /// <summary>
        /// Player true if colliding to some object
        /// </summary>
        protected Boolean FCollided = false;
        /// <summary>
        /// Client has finished game?
        /// </summary>
        protected Boolean FFinished = false;
        /// <summary>
        /// Current gravity
        /// </summary>
        protected float FGravity = 0;
        /// <summary>
        /// ID of the player
        /// </summary>
        protected Byte FID = 0;
        /// <summary>
        /// Player true if player jumped
        /// </summary>
        protected Boolean FJump = false;
        /// <summary>
        /// Player last cube
        /// </summary>
        protected ServerCube FLastCube = null;
        /// <summary>
        /// Player position in 3d space
        /// </summary>
        protected Coordinate FPosition;
        /// <summary>
        /// Player Random angle
        /// </summary>
        protected int FRandom = 0;
        /// <summary>
        /// Player rotation in 3d space
        /// </summary>
        protected Coordinate FRotation;
        /// <summary>
        /// Player true if player startedToJump
        /// </summary>
        protected Boolean FStartJump = false;
        /// <summary>
        /// Create new player
        /// </summary>
        public Player()
        {
            FCollided = false;
            FFinished = false;
            FGravity = 0;
            FID = 0;
            FJump = false;
            FLastCube = null;
            FRandom = 0;
            FStartJump = false;
            FPosition = new Coordinate();
            FRotation = new Coordinate();
        }
        /// <summary>
        /// The layout is 1 ID byte, then the position, then the rotation; GetBytes, SetBytes and
        /// Network.GetPlayers all rely on this size.
        /// </summary>
        public static int ByteSize
        {
            get { return Coordinate.ByteSize * 2 + 1; }
        }
        /// <summary>
        /// Player true if colliding to some object.
        /// </summary>
        public Boolean Collided
        {
            get { return FCollided; }
            set { FCollided = value; }
        }
        /// <summary>
        /// Client has finished game.
        /// </summary>
        public Boolean Finished
        {
            get { return FFinished; }
            set { FFinished = value; }
        }
        /// <summary>
        /// ID of the player.
        /// </summary>
        public byte ID
        {
            get { return FID; }
            set { FID = value; }
        }
        /// <summary>
        /// Current gravity.
        /// </summary>
        public float Gravity
        {
            get { return FGravity; }
            set { FGravity = value; }
        }
        /// <summary>
        /// Player true if player jumped.
        /// </summary>
        public Boolean Jump
        {
            get { return FJump; }
            set { FJump = value; }
        }
        /// <summary>
        /// Player last cube.
        /// </summary>
        public ServerCube LastCube
        {
            get { return FLastCube; }
            set { FLastCube = value; }
        }
        /// <summary>
        /// Player position in 3d space.
        /// </summary>
        public Coordinate Position
        {
            get { return FPosition; }
            // The value is copied into the existing Coordinate instead of replacing the reference,
            // so holders of Position keep seeing the live object.
            set { FPosition.Assign(value); }
        }
        /// <summary>
        /// Player Random angle.
        /// </summary>
        public int Random
        {
            get { return FRandom; }
            set { FRandom = value; }
        }
        /// <summary>
        /// Player rotation in 3d space.
        /// </summary>
        public Coordinate Rotation
        {
            get { return FRotation; }
            set { FRotation.Assign(value); }
        }
        /// <summary>
        /// Player true if player startedToJump.
        /// </summary>
        public Boolean StartJump
        {
            get { return FStartJump; }
            set { FStartJump = value; }
        }
        /// <summary>
        /// Get ID, position and rotation in byte array.
        /// </summary>
        /// <returns>Byte array.</returns>
        public Byte[] GetBytes()
        {
            Byte[] Result = new Byte[ByteSize];
            Byte[] ID, Position, Rotation;
            ID = new byte[1] { FID };
            Position = FPosition.GetBytes();
            Rotation = FRotation.GetBytes();
            ID.CopyTo(Result, 0);
            // The position starts at 1, right after the ID byte, and the rotation follows one
            // Coordinate later; SetBytes reads the same offsets.
            Position.CopyTo(Result, 1);
            Rotation.CopyTo(Result, Coordinate.ByteSize + 1);
            return Result;
        }
        /// <summary>
        /// Set ID, position and rotation from ABytes starting at ABytes[AOffset].
        /// </summary>
        /// <returns>True, if parameters are acceptable and the attributes were set.</returns>
        public Boolean SetBytes(Byte[] ABytes, Int32 AOffset)
        {
            Boolean Result = false;
            // The record is parsed only if a full ByteSize is available from AOffset and the
            // offset is not negative; otherwise nothing is changed.
            if ((!((ABytes.Length - AOffset) < ByteSize)) && (AOffset >= 0))
            {
                FID = ABytes[AOffset];
                FPosition.SetBytes(ABytes, 1 + AOffset);
                FRotation.SetBytes(ABytes, Coordinate.ByteSize + 1 + AOffset);
                Result = true;
            }
            return Result;
        }
        /// <summary>
        /// Copy all attributes if player APlayer.
        /// </summary>
        /// <param name="APlayer">Player object to be copied form.</param>
        /// <returns>Return false if APlayer is null.</returns>
        public Boolean Assign(Player APlayer)
        {
            Boolean Result = false;
            if (APlayer != null)
            {
                Collided = APlayer.Collided;
                Finished = APlayer.Finished;
                Gravity = APlayer.Gravity;
                ID = APlayer.ID;
                Jump = APlayer.Jump;
                // LastCube is copied as a reference, so both players share the same ServerCube
                // object.
                LastCube = APlayer.LastCube;
                Random = APlayer.Random;
                StartJump = APlayer.StartJump;
                // The result is true only if both coordinate copies succeed; the scalar fields are
                // copied even when the result is false.
                Result = FPosition.Assign(APlayer.Position);
                Result = Result && FRotation.Assign(APlayer.Rotation);
            }
            return Result;
        }
        /// <summary>
        /// Draw player using Graphics object and Quadric.
        /// </summary>
        /// <param name="AGR">Graphics drawer object.</param>
        /// <param name="AQuadric">Quadric for the details of the model.</param>
        public void Draw(GR AGR, IntPtr AQuadric)
        {
            if (AGR != null)
            {
                // The translation uses the negated position and is not undone here, so the caller
                // has to save and restore the matrix around each player drawn.
                AGR.glTranslatef(-FPosition.X, -FPosition.Y, -FPosition.Z);
                AGR.gluSphere(AQuadric, Scale, FDetails, FDetails);
            }
        }
    }
}
