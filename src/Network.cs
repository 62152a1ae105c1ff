using System;
using System.Text;
namespace Objects3D
{
    /// <summary>
    /// Every message starts with a three-letter ASCII header followed by a four-byte timestamp at
    /// offset 3, written with BitConverter so the byte order is that of the machine; the sender and
    /// the receiver must share that byte order.
    /// </summary>
    public class Network
    {
        /// <summary>
        /// Get End header.
        /// </summary>
        /// <returns>Returns 7 bytes containing End header and timestamp.</returns>
        public static Byte[] GetEnd(Int32 ATimeStamp)
        {
            // Layout is header at 0..2 and timestamp at 3..6, so the 7 bytes are the header plus
            // one Int32 and nothing more.
            Byte[] Result = new Byte[7];
            Byte[] NetStampBytes = BitConverter.GetBytes(ATimeStamp);
            Result[0] = 69; // E
            Result[1] = 78; // N
            Result[2] = 68; // D
            NetStampBytes.CopyTo(Result, 3);
            return Result;
        }
        /// <summary>
        /// Get Finish header.
        /// </summary>
        /// <returns>Returns 8 bytes containing Finish header, timestamp and ID.</returns>
        public static Byte[] GetFinish(Byte AID, Int32 ATimeStamp)
        {
            // Layout is header at 0..2, timestamp at 3..6 and the player ID at 7, which gives 8
            // bytes.
            Byte[] Result = new Byte[8];
            Byte[] NetStampBytes = BitConverter.GetBytes(ATimeStamp);
            Result[0] = 70; // F
            Result[1] = 73; // I
            Result[2] = 78; // N
            NetStampBytes.CopyTo(Result, 3);
            Result[7] = AID;
            return Result;
        }
        /// <summary>
        /// Check if the AData contains end header.
        /// </summary>
        /// <param name="AData">Received data.</param>
        /// <returns>Return true if the data contains end header information.</returns>
        public static Boolean SetEnd(Byte[] AData, ref Int32 ATimeStamp)
        {
            Boolean Result = false;
            if (AData.Length >= 3)
            {
                // The header is compared as ASCII text against EndHeader, so a packet of any other
                // type is rejected here before the timestamp is read.
                if (new ASCIIEncoding().GetString(AData, 0, 3).Equals(EndHeader))
                {
                    // The header alone can arrive in a packet that is too short, so the length is
                    // checked a second time before ToInt32 reads bytes 3..6; on failure ATimeStamp
                    // is left unchanged.
                    if (AData.Length >= 7)
                    {
                        ATimeStamp = BitConverter.ToInt32(AData, 3);
                        Result = true;
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// Check if the AData contains key finish.
        /// </summary>
        /// <param name="AData">Received data</param>
        /// <returns>Return true if the data contains finish information.</returns>
        public static Boolean SetFinish(Byte[] AData, ref Byte AID, ref Int32 ATimeStamp)
        {
            Boolean Result = false;
            // A null AData throws here rather than returning false, and the same holds for every
            // Set method in this class.
            if (AData.Length >= 3)
            {
                if (new ASCIIEncoding().GetString(AData, 0, 3).Equals(FinHeader))
                {
                    // The 8-byte minimum covers the header, the timestamp and the trailing ID
                    // byte; longer packets are accepted and the extra bytes are ignored.
                    if (AData.Length >= 8)
                    {
                        ATimeStamp = BitConverter.ToInt32(AData, 3);
                        AID = AData[7];
                        Result = true;
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// Get Acknowledge bytearray with selected key.
        /// </summary>
        /// <param name="ARandom">Random value that client have given.</param>
        /// <param name="AID">ID number of the user.</param>
        /// <returns>Returns 12 bytes containing Acknowledge header and given key in it.</returns>
        public static Byte[] GetAcknowledge(Int32 ARandom, Byte AID, Int32 ATimeStamp)
        {
            // Layout is header 0..2, timestamp 3..6, random value 7..10 and ID at 11, so
            // SetAcknowledge needs at least 12 bytes.
            Byte[] Result = new Byte[12];
            Byte[] RandomBytes = BitConverter.GetBytes(ARandom);
            Byte[] NetStampBytes = BitConverter.GetBytes(ATimeStamp);
            Result[0] = 65; // A
            Result[1] = 67; // C
            Result[2] = 75; // K
            NetStampBytes.CopyTo(Result, 3);
            // The random value sits after the timestamp, at the same offset 7 as in the Enter
            // message, so the two messages can be matched field by field.
            RandomBytes.CopyTo(Result, 7);
            Result[11] = AID;
            return Result;
        }
        /// <summary>
        /// Get New header.
        /// </summary>
        /// <returns>Return 7 bytes containing New header and timestamp.</returns>
        public static Byte[] GetNew(Int32 ATimeStamp)
        {
            Byte[] Result = new Byte[7];
            Byte[] NetStampBytes = BitConverter.GetBytes(ATimeStamp);
            Result[0] = 78; // N
            Result[1] = 69; // E
            Result[2] = 87; // W
            NetStampBytes.CopyTo(Result, 3);
            return Result;
        }
        /// <summary>
        /// Get Enter bytearray.
        /// </summary>
        /// <param name="ARandom">Random value from cliend.</param>
        /// <returns>Returns 11 bytes containing Enter header, timestamp and given random number in it.</returns>
        public static Byte[] GetEnter(Int32 ARandom, Int32 ATimeStamp)
        {
            // Layout is header 0..2, timestamp 3..6 and random value 7..10, which gives 11 bytes;
            // it is the Acknowledge layout without the ID byte.
            Byte[] Result = new Byte[11];
            Byte[] RandomBytes = BitConverter.GetBytes(ARandom);
            Byte[] NetStampBytes = BitConverter.GetBytes(ATimeStamp);
            // These bytes spell "NTR" to match NtrHeader, and not "NEW", which would collide with
            // GetNew.
            Result[0] = 78; // N
            Result[1] = 84; // T
            Result[2] = 82; // R
            NetStampBytes.CopyTo(Result, 3);
            RandomBytes.CopyTo(Result, 7);
            return Result;
        }
        /// <summary>
        /// Check if the AData contains acknowledge value. ATimeStamp contains key value from server if acknowledge succesfull.
        /// </summary>
        /// <param name="AData">Received data.</param>
        /// <returns>Return true if the data contains Acknowledge value.</returns>
        public static Boolean SetAcknowledge(Byte[] AData, ref Int32 ARandom, ref Byte AID, ref Int32 ATimeStamp)
        {
            Boolean Result = false;
            if (AData.Length >= 3)
            {
                if (new ASCIIEncoding().GetString(AData, 0, 3).Equals(AckHeader))
                {
                    // The ref parameters are written only once all 12 bytes are known to be there,
                    // so a short ACK leaves the caller's values untouched.
                    if (AData.Length >= 12)
                    {
                        ATimeStamp = BitConverter.ToInt32(AData, 3);
                        ARandom = BitConverter.ToInt32(AData, 7);
                        AID = AData[11];
                        Result = true;
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// Check if the AData contains new header.
        /// </summary>
        /// <param name="AData">Received data.</param>
        /// <returns>Return true if the data contains new header information.</returns>
        public static Boolean SetNew(Byte[] AData, ref Int32 ATimeStamp)
        {
            Boolean Result = false;
            // The checks are nested in order (length for the header, header text, then full
            // length) so that GetString never reads past a packet shorter than 3 bytes.
            if (AData.Length >= 3) {
                if (new ASCIIEncoding().GetString(AData, 0, 3).Equals(NewHeader)) {
                    if (AData.Length >= 7) {
                        ATimeStamp = BitConverter.ToInt32(AData, 3);
                        Result = true;
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// Check if the AData contains enter header.
        /// </summary>
        /// <param name="AData">Received data.</param>
        /// <returns>Return true if the data contains enter header information.</returns>
        public static Boolean SetEnter(Byte[] AData, ref Int32 ARandom, ref Int32 ATimeStamp)
        {
            Boolean Result = false;
            if (AData.Length >= 3)
            {
                if (new ASCIIEncoding().GetString(AData, 0, 3).Equals(NtrHeader))
                {
                    if (AData.Length >= 11)
                    {
                        ATimeStamp = BitConverter.ToInt32(AData, 3);
                        ARandom = BitConverter.ToInt32(AData, 7);
                        Result = true;
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// Get key header and key information.
        /// </summary>
        /// <param name="AController">Client key information.</param>
        /// <returns>Return client keyinformation with right header or null if AController is null.</returns>
        public static Byte[] GetController(Controller AController, Int32 ATimeStamp)
        {
            Byte[] Result = null;
            if (AController != null)
            {
                // The size is the Controller payload plus the 4-byte timestamp plus the 3-byte
                // header; the payload starts at offset 7.
                Result = new Byte[Controller.ByteSize+4+3];
                Byte[] ControlBytes = AController.GetBytes();
                Byte[] NetStampBytes = BitConverter.GetBytes(ATimeStamp);
                // These bytes are "KEY" as ASCII and must stay equal to KeyHeader, or
                // SetController will reject the packet.
                Result[0] = 75;
                Result[1] = 69;
                Result[2] = 89;
                NetStampBytes.CopyTo(Result, 3);
                ControlBytes.CopyTo(Result, 7);
            }
            return Result;
        }
        /// <summary>
        /// Gets world information.
        /// </summary>
        /// <param name="ACubes">World information to be send.</param>
        /// <returns>Btyes containing cube information.</returns>
        public static Byte[] GetCubes(Cube[] ACubes, Int32 ATimeStamp)
        {
            int Pos = 0;
            Byte[] Result = null;
            if (ACubes != null)
            {
                // The 4 + 4 is the 3-byte header, 4 bytes of timestamp and 1 count byte; cube
                // records start at offset 8.
                Result = new Byte[Cube.ByteSize * ACubes.Length + 4 + 4];
                Byte[] NetStampBytes = BitConverter.GetBytes(ATimeStamp);
                Result[0] = 87; // W
                Result[1] = 76; // L
                Result[2] = 68; // D
                NetStampBytes.CopyTo(Result, 3);
                // The count is stored in a single byte, so an array longer than 255 wraps (256
                // cubes is written as 0) while the records are still all written.
                Result[7] = (Byte)ACubes.Length;
                Pos = 8;
                foreach (Cube Current in ACubes)
                {
                    Current.GetBytes().CopyTo(Result, Pos);
                    Pos += Cube.ByteSize;
                }
            }
            return Result;
        }
        /// <summary>
        /// Gets world players.
        /// </summary>
        /// <param name="APlayers">Players information to be send.</param>
        /// <returns>Btyes containing players information.</returns>
        public static Byte[] GetPlayers(Player[] APlayers, Int32 ATimeStamp)
        {
            int Pos = 0;
            Byte[] Result = null;
            if (APlayers != null)
            {
                Result = new Byte[Player.ByteSize * APlayers.Length + 4 + 4];
                Byte[] NetStampBytes = BitConverter.GetBytes(ATimeStamp);
                Result[0] = 80; // P
                Result[1] = 76; // L
                Result[2] = 82; // R
                NetStampBytes.CopyTo(Result, 3);
                // The count is one byte, as for cubes, so more than 255 players wraps the stored
                // count.
                Result[7] = (Byte)APlayers.Length;
                Pos = 8;
                foreach (Player Current in APlayers)
                {
                    Current.GetBytes().CopyTo(Result, Pos);
                    Pos += Player.ByteSize;
                }
            }
            return Result;
        }
        /// <summary>
        /// Gets world information.
        /// </summary>
        /// <param name="AServerCubes">World information to be send.</param>
        /// <returns>Btyes containing cube information.</returns>
        public static Byte[] GetServerCubes(ServerCube[] AServerCubes, Int32 ATimeStamp)
        {
            int Pos = 0;
            Byte[] Result = null;
            if (AServerCubes != null)
            {
                // This uses the ServerCube record size under the "MAP" header; SetServerCubes must
                // read it with the same size.
                Result = new Byte[ServerCube.ByteSize * AServerCubes.Length + 4 + 4];
                Byte[] NetStampBytes = BitConverter.GetBytes(ATimeStamp);
                Result[0] = 77; // M
                Result[1] = 65; // A
                Result[2] = 80; // P
                NetStampBytes.CopyTo(Result, 3);
                Result[7] = (Byte)AServerCubes.Length;
                Pos = 8;
                foreach (ServerCube Current in AServerCubes)
                {
                    Current.GetBytes().CopyTo(Result, Pos);
                    Pos += ServerCube.ByteSize;
                }
            }
            return Result;
        }
        /// <summary>
        /// Gets world information.
        /// </summary>
        /// <param name="AServerCubes">World information to be send.</param>
        /// <returns>Btyes containing cube information.</returns>
        public static Byte[] GetServerCubesAsCubes(ServerCube[] AServerCubes, Int32 ATimeStamp)
        {
            int Pos = 0;
            Byte[] Result = null;
            if (AServerCubes != null)
            {
                // This sends only the embedded Cube of each ServerCube under the "WLD" header and
                // uses Cube.ByteSize, so the result can be decoded by SetCubes into plain Cube
                // objects.
                Result = new Byte[Cube.ByteSize * AServerCubes.Length + 4 + 4];
                Byte[] NetStampBytes = BitConverter.GetBytes(ATimeStamp);
                Result[0] = 87; // W
                Result[1] = 76; // L
                Result[2] = 68; // D
                NetStampBytes.CopyTo(Result, 3);
                Result[7] = (Byte)AServerCubes.Length;
                Pos = 8;
                foreach (ServerCube Current in AServerCubes)
                {
                    Current.Cube.GetBytes().CopyTo(Result, Pos);
                    Pos += Cube.ByteSize;
                }
            }
            return Result;
        }
        /// <summary>
        /// Set client info to Controller object. 
        /// Client info contains controlling information (w,a,s,d) as bools.
        /// </summary>
        /// <param name="AData">Received data include KEYheader information.</param>
        /// <returns>Returns true if AData was compatible and true has been placed
        /// to Controller object.</returns>
        public static Boolean SetController(Byte[] AData, ref Controller AController, ref Int32 ATimeStamp)
        {
            Boolean Result = false;
            if (AData.Length >= 3)
            {
                if (new ASCIIEncoding().GetString(AData, 0, 3).Equals(KeyHeader))
                {
                    // The length check uses the same size formula as GetController so that
                    // SetBytes at offset 7 has a full Controller record to read.
                    if (AData.Length >= Controller.ByteSize + 4 + 3)
                    {
                        ATimeStamp = BitConverter.ToInt32(AData, 3);
                        // A null controller is created so that the caller receives a filled
                        // object; an existing instance is reused and overwritten.
                        if (AController == null)
                        {
                            AController = new Controller();
                        }
                        AController.SetBytes(AData, 7);
                        Result = true;
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// Set server cube information to ref ACubes if AData matches.
        /// </summary>
        /// <param name="AData">Received data include WLDheader information.</param>
        /// <returns>Returns true if data was compatible and cube info were set in ACubes.</returns>
        public static Boolean SetCubes(Byte[] AData, ref Cube[] ACubes, ref Int32 ATimeStamp)
        {
            Boolean Result = false;
            if (AData.Length >= 3)
            {
                if (new ASCIIEncoding().GetString(AData, 0, 3).Equals(WldHeader))
                {
                    if (AData.Length >= 8)
                    {
                        ATimeStamp = BitConverter.ToInt32(AData, 3);
                        // The count byte at offset 7 gives 0..255 records; 0 is accepted and
                        // yields an empty array.
                        int Count = AData[7];
                        // Example: with a count of 3 the packet must hold at least 3 *
                        // Cube.ByteSize + 8 bytes before any record is parsed.
                        if (AData.Length >= Cube.ByteSize * Count + 4 + 4)
                        {
                            // The existing array is reused when it already has the right length,
                            // so its Cube objects are overwritten in place rather than replaced.
                            if (ACubes == null || ACubes.Length != Count)
                            {
                                ACubes = new Cube[Count];
                                for (int i = 0; i < Count; i++)
                                {
                                    ACubes[i] = new Cube();
                                }
                            }
                            int Pos = 8;
                            foreach (Cube Current in ACubes)
                            {
                                Current.SetBytes(AData, Pos);
                                Pos += Cube.ByteSize;
                            }
                            Result = true;
                        }
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// Set server players information to ref APlayers if AData matches.
        /// </summary>
        /// <param name="AData">Received data include PLRheader information.</param>
        /// <returns>Returns true if data was compatible and cube info were set in APlayers.</returns>
        public static Boolean SetPlayers(Byte[] AData, ref Player[] APlayers, ref Int32 ATimeStamp)
        {
            Boolean Result = false;
            if (AData.Length >= 3)
            {
                if (new ASCIIEncoding().GetString(AData, 0, 3).Equals(PlrHeader))
                {
                    if (AData.Length >= 8)
                    {
                        ATimeStamp = BitConverter.ToInt32(AData, 3);
                        int Count = AData[7];
                        if (AData.Length >= Player.ByteSize * Count + 4 + 4)
                        {
                            // As with cubes, a Player array of matching length is reused, and its
                            // objects keep their non-network fields such as Gravity and LastCube.
                            if (APlayers == null || APlayers.Length != Count)
                            {
                                APlayers = new Player[Count];
                                for (int i = 0; i < Count; i++)
                                {
                                    APlayers[i] = new Player();
                                }
                            }
                            int Pos = 8;
                            foreach (Player Current in APlayers)
                            {
                                Current.SetBytes(AData, Pos);
                                Pos += Player.ByteSize;
                            }
                            Result = true;
                        }
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// Set server cube information to ref AServerCubes if AData matches.
        /// </summary>
        /// <param name="AData">Received data include MAPheader information.</param>
        /// <returns>Returns true if data was compatible and cube info were set in AServerCubes.</returns>
        public static Boolean SetServerCubes(Byte[] AData, ref ServerCube[] AServerCubes, ref Int32 ATimeStamp)
        {
            Boolean Result = false;
            if (AData.Length >= 3)
            {
                if (new ASCIIEncoding().GetString(AData, 0, 3).Equals(MapHeader))
                {
                    if (AData.Length >= 8)
                    {
                        ATimeStamp = BitConverter.ToInt32(AData, 3);
                        int Count = AData[7];
                        if (AData.Length >= ServerCube.ByteSize * Count + 4 + 4)
                        {
                            // A ServerCube array is reallocated only when the count differs;
                            // otherwise each element is updated in place.
                            if (AServerCubes == null || AServerCubes.Length != Count)
                            {
                                AServerCubes = new ServerCube[Count];
                                for (int i = 0; i < Count; i++)
                                {
                                    AServerCubes[i] = new ServerCube();
                                }
                            }
                            int Pos = 8;
                            foreach (ServerCube Current in AServerCubes)
                            {
                                Current.SetBytes(AData, Pos);
                                Pos += ServerCube.ByteSize;
                            }
                            Result = true;
                        }
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// These header strings are compared against the first three bytes of every received
        /// packet; each must be exactly three ASCII characters and differ from all the others.
        /// </summary>
        public static String KeyHeader = "KEY"; /// <summary> Key header information. </summary>
        public static String MapHeader = "MAP"; /// <summary> Map header information. </summary>
        public static String PlrHeader = "PLR"; /// <summary> Player header information. </summary>
        public static String WldHeader = "WLD"; /// <summary> World header information. </summary>
        public static String AckHeader = "ACK"; /// <summary> Acknowledge header information. </summary>
        public static String NewHeader = "NEW"; /// <summary>New connection header. </summary>
        public static String NtrHeader = "NTR"; /// <summary> Enter header information. </summary>
        public static String EndHeader = "END"; /// <summary>End of with recent timestamp header. </summary>
        public static String FinHeader = "FIN"; /// <summary>Finish of some message with recent timestamp header. </summary>
    }
}
