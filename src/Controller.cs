namespace Objects3D
{
/// <summary>The controller key enumerator describes the keys of the controller</summary>
public enum ControllerKey { KEY_ATTACK = 0, KEY_DOWN = 1, KEY_JUMP = 2, KEY_LEFT = 3, KEY_RESET = 4, KEY_RIGHT = 5, KEY_UP = 6 };

/// <summary>Controller class for sending key states between client and server.</summary>
public class Controller
{

/// <summary>Rotation controlling</summary>
protected Coordinate FRotation;

/// <summary>Keyboard button states</summary>
protected byte[] FStates = new byte[7];

/// <summary>The controller user id</summary>
protected byte FID = 0;

/// <summary>This is the controller constructor</summary>
public Controller()
{
	FID = 0;
	FRotation = new Coordinate();
}

/// <summary>The byte size property holds the controller object size in bytes</summary>
public static int ByteSize
{
	// One id byte, the rotation coordinate and seven key state bytes, which makes 20 bytes.
	get { return Coordinate.ByteSize+8; }
}

/// <summary>The get key state function delivers the key state of a specific key</summary>
/// <param name="AControllerKey">The controller key, which to check</param>
/// <returns>Returns true, if the controller key is true</returns>
public bool GetKeyState(ControllerKey AControllerKey)
{
	// A value outside the enum range throws IndexOutOfRangeException here, unlike SetKeyState,
	// which ignores it.
	return (FStates[(byte)AControllerKey]!=0);
}

/// <summary>The set key state procedure sets a specific key state</summary>
/// <param name="AControllerKey">The controller key, which state should be set [Everything outside this is ignored]</param>
/// <param name="AValue">The key state</param>
public void SetKeyState(ControllerKey AControllerKey, bool AValue)
{
	// Keeps the index inside the seven entries of FStates; any other value is ignored without
	// error.
	if ((AControllerKey>=0)&&(AControllerKey<=ControllerKey.KEY_UP))
	{
		if (AValue)
			FStates[(int)AControllerKey] = 1;
		else
			FStates[(int)AControllerKey] = 0;
	}
}

/// <summary>The ID property holds the controllers ID</summary>
public byte ID
{
	get { return FID; }
	set { FID = value; }
}

/// <summary>The Rotation property provides access to the controller rotation coordinate.</summary>
public Coordinate Rotation
{
	get { return FRotation; }
	// Copies the values into the existing coordinate, so outside references to Rotation stay valid
	// and its OnAssigned handler still fires.
	set { FRotation.Assign(value); }
}

/// <summary>The get bytes function returns the controller information as character array</summary>
/// <returns>The byte result array</returns>
public byte[] GetBytes()
{
	byte[] res = new byte[ByteSize];
	byte[] id = new byte[]{FID};
	byte[] rot = FRotation.GetBytes();

	id.CopyTo(res,0);
	rot.CopyTo(res,1);
	// The seven key state bytes follow the id byte and the 12 rotation bytes, at offsets 13 to 19,
	// one byte per key in enum order.
	FStates.CopyTo(res,Coordinate.ByteSize+1);

	return res;
}

/// <summary>The set bytes function sets the controller information from a character array</summary>
/// <param name="ABytes">The byte source array</param>
/// <param name="AOffset">The offset in bytes</param>
public bool SetBytes(byte[] ABytes, int AOffset)
{
	bool res = false;

	// Rejects a negative offset or fewer than ByteSize bytes left; then nothing is changed and
	// false is returned.
	if (!(((ABytes.Length-AOffset)<ByteSize) || (AOffset<0)))
	{
		FID = ABytes[AOffset++];
		FRotation.SetBytes(ABytes,AOffset);
		AOffset += Coordinate.ByteSize;
		// Copies the key bytes as received, so any nonzero value counts as pressed in GetKeyState.
		for (int i=AOffset;i<AOffset+FStates.Length;i++) FStates[i-AOffset] = ABytes[i];
		res = true;
	}
	
	return res;
}

/// <summary>The assign function assigns the controller information from another controller</summary>
/// <param name="AController">The controller</param>
public bool Assign(Controller AController)
{
	bool res = false;

	if (AController!=null)
	{
		ID = AController.ID;
		SetKeyState(ControllerKey.KEY_ATTACK, AController.GetKeyState(ControllerKey.KEY_ATTACK));
		SetKeyState(ControllerKey.KEY_DOWN, AController.GetKeyState(ControllerKey.KEY_DOWN));
		SetKeyState(ControllerKey.KEY_JUMP, AController.GetKeyState(ControllerKey.KEY_JUMP));
		SetKeyState(ControllerKey.KEY_LEFT, AController.GetKeyState(ControllerKey.KEY_LEFT));
		SetKeyState(ControllerKey.KEY_RESET, AController.GetKeyState(ControllerKey.KEY_RESET));
		SetKeyState(ControllerKey.KEY_RIGHT, AController.GetKeyState(ControllerKey.KEY_RIGHT));
		SetKeyState(ControllerKey.KEY_UP, AController.GetKeyState(ControllerKey.KEY_UP));
		// The result depends only on the rotation copy; the id and key states are copied before it
		// either way.
		res = FRotation.Assign(AController.Rotation);
	}

	return res;
}

}

}
