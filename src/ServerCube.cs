namespace Objects3D
{
/// <summary>The cube class used for cube synchronization acros client-sever node.</summary>
public class ServerCube
{

/// <summary>The Cube is the actual cube, which become controlled by the user</summary>
protected Cube FCube = null;

/// <summary>The rotation speed.</summary>
protected Coordinate FRotSpeed = null;

/// <summary>This is the server cube class constructor.</summary>
public ServerCube()
{
	FCube = new Cube();
	FRotSpeed = new Coordinate(0.0F,0.0F,0.0F);
}

/// <summary>The byte size property holds the server cubes byte size</summary>
public static int ByteSize
{
	get { return Cube.ByteSize+Coordinate.ByteSize; }
}

/// <summary>The get bytes function returns the cube information as byte array.</summary>
/// <returns>Result bytes</returns>
public byte[] GetBytes()
{
	byte[] res = new byte[ByteSize];
	byte[] cb = FCube.GetBytes();
	byte[] rs = FRotSpeed.GetBytes();

	cb.CopyTo(res,0);
	// The rotation speed follows the cube bytes directly, so the layout is cube first, then 12
	// speed bytes.
	rs.CopyTo(res,Cube.ByteSize);

	return res;
}

/// <summary>The set bytes procedure sets the cube information from a byte arrray.</summary>
/// <param name="ABytes">The byte source array</param>
/// <param name="AOffset">The offset in bytes</param>
public bool SetBytes(byte[] ABytes, int AOffset)
{
	bool res = false;

	// Rejects a negative offset or a buffer shorter than the cube plus one coordinate; nothing
	// changes on failure.
	if (!(((ABytes.Length-AOffset)<ByteSize) || (AOffset<0)))
	{
		// The return values of the inner SetBytes calls are ignored because the length check above
		// already covers both parts.
		FCube.SetBytes(ABytes,AOffset);
		FRotSpeed.SetBytes(ABytes,Cube.ByteSize+AOffset);
		res = true;
	}

	return res;
}

/// <summary>The Cube property provides access to the cube</summary>
public Cube Cube
{
	get { return FCube; }
	// Copies into the held cube instead of replacing it, so references given out by the getter
	// stay current.
	set { FCube.Assign(value); }
}

/// <summary>The RotSpeed property provides access to the cubes rotation speed vector</summary>
public Coordinate RotSpeed
{
	get { return FRotSpeed; }
	set { FRotSpeed.Assign(value); }
}

/// <summary>The assign function assigns the cube information from another cube.</summary>
/// <param name="AServerCube">The server cube</param>
public bool Assign(ServerCube AServerCube)
{
	bool res = false;

	if (AServerCube!=null)
	{
		res = FCube.Assign(AServerCube.Cube);
		// The speed is copied only if the cube copy succeeded, because && stops at the first
		// false.
		res = res && FRotSpeed.Assign(AServerCube.RotSpeed);
	}
	
	return res;
}

}

}
