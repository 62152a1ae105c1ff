using System;
using GRV11;

namespace Objects3D
{
    /// <summary>
    /// Cube object.
    /// </summary>
    public class Cube
    {
        /// <summary>
        /// Faces of the cube and their corner points.
        /// </summary>
        protected Coordinate[,] FMatrix;
        /// <summary>
        /// ID of the cube.
        /// </summary>
        protected Byte FID = 0;
        /// <summary>
        /// Points that are used while drawing object.
        /// </summary>
        protected Coordinate[] FPoints;
        /// <summary>
        /// Position of the object.
        /// </summary>
        protected Coordinate FPos = null;
        /// <summary>
        /// Rotation of the object.
        /// </summary>
        protected Coordinate FRot = null;
        /// <summary>
        /// Scale of the object.
        /// </summary>
        protected Coordinate FScale = null;
        /// <summary>
        /// Multiplier for scale.
        /// </summary>
        protected float FScaleMultiplier = 1;
        /// <summary>
        /// Called when position of the point(s) has been changes.
        /// This method used to determine correct arrangement of points.
        /// </summary>
        /// <param name="ACoordinate">Coordinate object using this method.</param>
        /// <param name="AOldX">Old X value.</param>
        /// <param name="AOldY">Old Y value.</param>
        /// <param name="AOldZ">Old Z value.</param>
        protected void OnAssignedPos(Coordinate ACoordinate, float AOldX, float AOldY, float AOldZ)
        {
            // When the position changes, each point is moved back by the old offset and then moved
            // by the new one, so the shape of the cube is kept.
            if (!FPos.Equals(AOldX, AOldY, AOldZ))
                foreach (Coordinate Point in FPoints)
                {
                    Point.Translate(AOldX, AOldY, AOldZ, false);
                    Point.Translate(FPos, true);
                }
        }
        /// <summary>
        /// Called when rotation of the point(s) has been changes.
        /// This method used to determine correct arrangement of points.
        /// </summary>
        /// <param name="ACoordinate">Coordinate object using this method.</param>
        /// <param name="AOldX">Old X value.</param>
        /// <param name="AOldY">Old Y value.</param>
        /// <param name="AOldZ">Old Z value.</param>
        protected void OnAssignedRot(Coordinate ACoordinate, float AOldX, float AOldY, float AOldZ)
        {
            if (!FRot.Equals(AOldX, AOldY, AOldZ))
                foreach (Coordinate Point in FPoints)
                {
                    // The change is undone in reverse order: the translation is removed, the old
                    // rotation is undone, the new rotation is applied and the translation is
                    // restored, so rotation happens about the cube centre.
                    Point.Translate(FPos, false);
                    Point.Rotate(AOldX, AOldY, AOldZ, false);
                    Point.Rotate(FRot, true);
                    Point.Translate(FPos, true);
                }
        }
        /// <summary>
        /// Called when scale of the point(s) has been changes.
        /// This method used to determine correct arrangement of points.
        /// </summary>
        /// <param name="ACoordinate">Coordinate object using this method.</param>
        /// <param name="AOldX">Old X value.</param>
        /// <param name="AOldY">Old Y value.</param>
        /// <param name="AOldZ">Old Z value.</param>
        protected void OnAssignedScale(Coordinate ACoordinate, float AOldX, float AOldY, float AOldZ)
        {
            if (!FScale.Equals(AOldX, AOldY, AOldZ))
                foreach (Coordinate Point in FPoints)
                {
                    Point.Translate(FPos, false);
                    Point.Rotate(FRot, false);
                    // Scaling must happen in the cube's local frame, so the translation and the
                    // rotation are removed first and reapplied afterwards, in reverse order.
                    Point.Scale(AOldX, AOldY, AOldZ, FScaleMultiplier, false);
                    Point.Scale(FScale, FScaleMultiplier, true);
                    Point.Rotate(FRot, true);
                    Point.Translate(FPos, true);
                }
        }
        public Cube()
        {
            FID = 0;
            // This is a unit cube centred on the origin (corners at ±0.5); position, rotation and
            // scale are applied to these points in place, so FPoints always holds world
            // coordinates.
            FPoints = new Coordinate[8];
            FPoints[0] = new Coordinate(-0.5f, -0.5f, -0.5f);
            FPoints[1] = new Coordinate(0.5f, -0.5f, -0.5f);
            FPoints[2] = new Coordinate(-0.5f, 0.5f, -0.5f);
            FPoints[3] = new Coordinate(-0.5f, -0.5f, 0.5f);
            FPoints[4] = new Coordinate(0.5f, 0.5f, -0.5f);
            FPoints[5] = new Coordinate(0.5f, -0.5f, 0.5f);
            FPoints[6] = new Coordinate(-0.5f, 0.5f, 0.5f);
            FPoints[7] = new Coordinate(0.5f, 0.5f, 0.5f);
            // Six faces of four corners each, holding references to the shared FPoints entries, so
            // moving a point also moves every face that uses it.
            FMatrix = new Coordinate[6, 4];

            FMatrix[0, 0] = FPoints[2]; //BLF
            FMatrix[0, 1] = FPoints[6]; //BLB
            FMatrix[0, 2] = FPoints[7]; //BRB
            FMatrix[0, 3] = FPoints[4]; //BRF
            
            FMatrix[1, 0] = FPoints[1]; //FRF
            FMatrix[1, 1] = FPoints[5]; //FRB
            FMatrix[1, 2] = FPoints[3]; //FLB
            FMatrix[1, 3] = FPoints[0]; //FLF

            FMatrix[2, 0] = FPoints[2]; //BLF
            FMatrix[2, 1] = FPoints[0]; //FLF
            FMatrix[2, 2] = FPoints[3]; //FLB
            FMatrix[2, 3] = FPoints[6]; //BLB

            FMatrix[3, 0] = FPoints[7]; //BRB
            FMatrix[3, 1] = FPoints[5]; //FRB
            FMatrix[3, 2] = FPoints[1]; //FRF
            FMatrix[3, 3] = FPoints[4]; //BRF

            FMatrix[4, 0] = FPoints[6]; //BLB
            FMatrix[4, 1] = FPoints[3]; //FLB
            FMatrix[4, 2] = FPoints[5]; //FRB
            FMatrix[4, 3] = FPoints[7]; //BRB

            FMatrix[5, 0] = FPoints[4]; //BRF
            FMatrix[5, 1] = FPoints[1]; //FRF
            FMatrix[5, 2] = FPoints[0]; //FLF
            FMatrix[5, 3] = FPoints[2]; //BLF

            FPos = new Coordinate(0, 0, 0);
            FRot = new Coordinate(0, 0, 0);
            FScale = new Coordinate(1, 1, 1);
            // The handlers keep the points in sync on every assignment of Pos, Rot or Scale, through
            // the setters or on the Coordinates directly.
            FPos.OnAssigned += OnAssignedPos;
            FRot.OnAssigned += OnAssignedRot;
            FScale.OnAssigned += OnAssignedScale;
            FScaleMultiplier = 1;
        }
        public static int ByteSize
        {
            // The record is 1 ID byte, three Coordinates (position, rotation, scale) and a 4-byte
            // float multiplier.
            get { return Coordinate.ByteSize * 3 + 4 + 1; }
        }
        /// <summary>
        /// Get all attributes in byte form.
        /// </summary>
        /// <returns>Bytes containing ID, Position, Rotation and Scale attributes.</returns>
        public Byte[] GetBytes()
        {
            Byte[] Result = new Byte[ByteSize];
            Byte[] ID, Position, Rotation, Scale, Multiplier;
            ID = new byte[1] { FID };
            Position = FPos.GetBytes();
            Rotation = FRot.GetBytes();
            Scale = FScale.GetBytes();
            Multiplier = BitConverter.GetBytes(FScaleMultiplier);
            ID.CopyTo(Result, 0);
            Position.CopyTo(Result, ID.Length);
            Rotation.CopyTo(Result, Coordinate.ByteSize + ID.Length);
            Scale.CopyTo(Result, Coordinate.ByteSize * 2 + ID.Length);
            Multiplier.CopyTo(Result, Coordinate.ByteSize * 3 + ID.Length);
            return Result;
        }
        /// <summary>
        /// Set attributes according to ABytes.
        /// </summary>
        /// <param name="ABytes">Array of bytes wher the info lies.</param>
        /// <param name="AOffset">Start point of the Byte array where the ID starts.</param>
        /// <returns>True if parameters are acceptable, false if not.</returns>
        public Boolean SetBytes(Byte[] ABytes, Int32 AOffset)
        {
            Boolean Result = false;
            if ((!((ABytes.Length - AOffset) < ByteSize)) && (AOffset >= 0))
            {
                FID = ABytes[AOffset];
                FPos.SetBytes(ABytes, 1 + AOffset);
                FRot.SetBytes(ABytes, Coordinate.ByteSize + 1 + AOffset);
                FScale.SetBytes(ABytes, Coordinate.ByteSize * 2 + 1 + AOffset);
                // The multiplier goes through the property setter so that the points are rescaled
                // rather than only the field being set.
                ScaleMultiplier = BitConverter.ToSingle(ABytes, Coordinate.ByteSize * 3 + 1 + AOffset);
                Result = true;
            }
            return Result;
        }
        /// <summary>
        /// ID of the cube.
        /// </summary>
        public Byte ID
        {
            get { return FID; }
            set { FID = value; }
        }
        /// <summary>
        /// Multiplier for the scale.
        /// </summary>
        public float ScaleMultiplier
        {
            get { return FScaleMultiplier; }
            set
            {
                if (value != FScaleMultiplier)
                {
                    foreach (Coordinate Point in FPoints)
                    {
                        Point.Translate(FPos, false);
                        Point.Rotate(FRot, false);
                        // The old multiplier is undone before the new one is applied; the field is
                        // updated only afterwards, because the undo step reads it.
                        Point.Scale(FScale, FScaleMultiplier, false);
                        Point.Scale(FScale, value, true);
                        Point.Rotate(FRot, true);
                        Point.Translate(FPos, true);
                    }
                    FScaleMultiplier = value;
                }
            }
        }
        public Coordinate Pos
        {
            get { return FPos; }
            // OnAssignedPos moves the points, as it does for any assignment of FPos.
            set { FPos.Assign(value); }
        }
        public Coordinate Rot
        {
            get { return FRot; }
            set { FRot.Assign(value); }
        }
        public Coordinate Scale
        {
            get { return FScale; }
            set { FScale.Assign(value); }
        }
        public Coordinate[,] Matrix
        {
            get { return FMatrix; }
        }
        /// <summary>
        /// Rendering points.
        /// </summary>
        public Coordinate[] Points
        {
            get { return FPoints; }
        }
        /// <summary>
        /// Copy all attributes from ACube object.
        /// </summary>
        /// <param name="ACube">Cube object to be copied from.</param>
        public Boolean Assign(Cube ACube)
        {
            Boolean Result = false;
            if (ACube != null)
            {

                ID = ACube.ID;
                // Each copy runs only if the previous one succeeded, since && short-circuits; the
                // multiplier is copied in every case.
                Result = FPos.Assign(ACube.Pos);
                Result = Result && FRot.Assign(ACube.Rot);
                Result = Result && FScale.Assign(ACube.Scale);
                ScaleMultiplier = ACube.ScaleMultiplier;
            }
            return Result;
        }
        /// <summary>
        /// Return true if parameters given in form of space coordinates
        /// are inside the bounding box of this cube. Returns false if not inside.
        /// </summary>
        /// <param name="AX">Object position X on the surface, actual/abs size how player is seeing it.</param>
        /// <param name="AY">Same as other given(ARadius), but this is the AY cordinate.</param>
        /// <param name="AZ">AX and AY are on the surface, AZ is in height, actual/abs size how player is seeing it.</param>
        /// <param name="ARadius"> AX, AY and AZ are same as the land, it is how big the object is, in height/width/size.</param>
        /// <returns>True if inside, false if not.</returns>
        public Boolean IsInBoundingBox(float AX, float AY, float AZ, float ARadius, ref float ANewY)
        {
            Boolean Result = false;
            // The axis-aligned bounds are found from the current world-space corners, so the test
            // also follows rotation and scale.
            float MaxX = FPoints[0].X;
            float MinX = FPoints[0].X;
            float MaxY = FPoints[0].Y;
            float MinY = FPoints[0].Y;
            float MaxZ = FPoints[0].Z;
            float MinZ = FPoints[0].Z;
            for (int i = 1; i < FPoints.GetLength(0); i++)
            {
                if (FPoints[i].X < MinX) { MinX = FPoints[i].X; }
                if (FPoints[i].X > MaxX) { MaxX = FPoints[i].X; }
                if (FPoints[i].Y < MinY) { MinY = FPoints[i].Y; }
                if (FPoints[i].Y > MaxY) { MaxY = FPoints[i].Y; }
                if (FPoints[i].Z < MinZ) { MinZ = FPoints[i].Z; }
                if (FPoints[i].Z > MaxZ) { MaxZ = FPoints[i].Z; }
            }
            Result = MinX <= AX && MaxX >= AX;
            if (Result)
            {
                Result = MinZ <= AZ && MaxZ >= AZ;
                if (Result)
                {
                    // Example: with MinY = 0 and ARadius = 15, an AY from -15.5 to -14.5 counts as
                    // landing; only the bottom face is tested, within 0.5 units.
                    Result = MinY - 0.5f <= AY + ARadius && MinY + 0.5f >= AY + ARadius;
                    if (Result)
                    {
                        // ANewY is set to the unchanged AY, and only on a hit.
                        ANewY = AY;
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// Draw cubes to glitWindow with GR.
        /// </summary>
        /// <param name="AGR">GR drawing object.</param>
        public void Draw(GR AGR)
        {
            if (AGR != null)
            {
                // Mode 7 is GL_QUADS, so each group of four vertices in FMatrix forms one face.
                AGR.glBegin(7);
                for (int Face = 0; Face < FMatrix.GetLength(0); Face++)
                {
                    for (int Corner = 0; Corner < FMatrix.GetLength(1); Corner++)
                    {
                        AGR.glVertex3f(FMatrix[Face, Corner].X, FMatrix[Face, Corner].Y, FMatrix[Face, Corner].Z);
                    }
                }
                AGR.glEnd();
            }
        }
    }
}
