using System;

namespace Objects3D
{
/// <summary>Basic class that represents a 3d point in space</summary>
public class Coordinate
{

/// <summary>OnChangedHandler type to handle coordinate change</summary>
public delegate void OnChangedHandler(Coordinate ACoordinate, float AOldX, float AOldY, float AOldZ);

/// <summary>FOnAssigned event can be used to invoke functions if the the class has changed</summary>
protected event OnChangedHandler FOnAssigned = null;

/// <summary>RaiseOnAssigned function invokes the OnAssigned event</summary>
protected virtual void RaiseOnAssigned(float AOldX, float AOldY, float AOldZ)
{
	// Handlers receive the coordinate already holding the new values, with the previous ones
	// passed as arguments.
	if (FOnAssigned!=null) FOnAssigned(this,AOldX,AOldY,AOldZ);
}

/// <summary>The X coordinate property</summary>
protected float FX;
/// <summary>The Y coordinate property</summary>
protected float FY;
/// <summary>The Z coordinate property</summary>
protected float FZ;

/// <summary>This is the Coordinate constructor. A new Coordinate will be set to (0,0,0)</summary>
public Coordinate()
{
	FX = 0.0F;
	FY = 0.0F;
	FZ = 0.0F;
}

/// <summary>This is the Coordinate constructor. A new Coordinate will be set to defined values</summary>
/// <param name="AX">X value</param>
/// <param name="AY">Y value</param>
/// <param name="AZ">Z value</param>
public Coordinate(float AX, float AY, float AZ)
{
	FX = AX;
	FY = AY;
	FZ = AZ;
}

/// <summary>The byte size property holds the size of a coordinate in bytes</summary>
public static int ByteSize
{
	get { return 12; }
}

/// <summary>OnAssigned can be used to set a event function, that should become called if the coordinate changed . To reduce object overhead the event function should be defined in the parent class</summary>
public OnChangedHandler OnAssigned
{
	get { return FOnAssigned; }
	set { FOnAssigned = value; }
}

/// <summary>The X property holds the actual X coordinate</summary>
public float X
{
	get { return FX; }
	// Each single-axis setter goes through Assign so that OnAssigned fires on every change.
	set { Assign(value,FY,FZ); }
}

/// <summary>The Y property holds the actual Y coordinate</summary>
public float Y
{
	get { return FY; }
	set { Assign(FX,value,FZ); }
}

/// <summary>The Z property holds the actual Z coordinate</summary>
public float Z
{
	get { return FZ; }
	set { Assign(FX,FY,value); }
}

/// <summary>The get bytes function returns 3 coordinate values as character array</summary>
/// <returns>The result byte array</returns>
public byte[] GetBytes()
{
	byte[] res = new byte[ByteSize];
	byte[] x = BitConverter.GetBytes(FX);
	byte[] y = BitConverter.GetBytes(FY);
	byte[] z = BitConverter.GetBytes(FZ);

	x.CopyTo(res,0);
	y.CopyTo(res,4);
	// Each float takes four bytes in the platform byte order from BitConverter, so both ends need
	// the same endianness.
	z.CopyTo(res,8);

	return res;
}

/// <summary>The set bytes function sets 3 coordinates values from a character array</summary>
/// <param name="ABytes">The byte source array</param>
/// <param name="AOffset">The offset in bytes</param>
public bool SetBytes(byte[] ABytes, int AOffset)
{
	bool res = false;

	// Rejects a negative offset or fewer than 12 bytes left; the coordinate stays unchanged and
	// false is returned.
	if (!(((ABytes.Length-AOffset)<ByteSize) || (AOffset<0)))
	{
		// All three values are set in one Assign, so OnAssigned fires once rather than once per
		// axis.
		Assign(BitConverter.ToSingle(ABytes,AOffset),BitConverter.ToSingle(ABytes,4+AOffset),BitConverter.ToSingle(ABytes,8+AOffset));
		res = true;
	}

	return res;
}

/// <summary>The assign function sets the coordinate from another coordinate.</summary>
/// <param name="AX">The x coordinate</param>
/// <param name="AY">The y coordinate</param>
/// <param name="AZ">The z coordinate</param>
/// <returns>True, if the values were assigned properly</returns>
public bool Assign(float AX, float AY, float AZ)
{
	float oldx = FX;
	float oldy = FY;
	float oldz = FZ;
	FX = AX;
	FY = AY;
	FZ = AZ;
	// Fires even when the new values equal the old ones.
	RaiseOnAssigned(oldx,oldy,oldz);
	return true;
}

/// <summary>The assign function sets the coordinate from another coordinate.</summary>
/// <param name="ACoordinate">The coordinate</param>
/// <returns>True, if the values were assigned properly</returns>
public bool Assign(Coordinate ACoordinate)
{
	bool res = false;

	if (ACoordinate!=null)
	{
		res = Assign(ACoordinate.X,ACoordinate.Y,ACoordinate.Z);
	}

	return res;
}

/// <summary>The equals procedure compares another x,y,z set with the current instance</summary>
/// <param name="AX">The X coordinate</param>
/// <param name="AY">The Y coordinate</param>
/// <param name="AZ">The Z coordinate</param>
/// <returns>True, if the the object has the same values</returns>
public bool Equals(float AX, float AY, float AZ)
{
	// Exact float comparison with no tolerance; a NaN component never compares equal.
	return ((FX==AX) && (FY==AY) && (FZ==AZ));
}

/// <summary>The equals procedure compares another coordinate with the current instance</summary>
/// <param name="ACoordinate">The coordinate</param>
/// <returns>True, if the the object has the same values</returns>
public bool Equals(Coordinate ACoordinate)
{
	bool res = false;
	if (ACoordinate!=null)
	{
		res = Equals(ACoordinate.X,ACoordinate.Y,ACoordinate.Z);
	}
	return res;
}

/// <summary>Rotates the coordinate around a defined rotation value in radians</summary>
/// <param name="AX">The X rotation</param>
/// <param name="AY">The Y rotation</param>
/// <param name="AZ">The Z rotation</param>
/// <param name="APositive">True, if the rotation direction is clockwise</param>
public bool Rotate(float AX, float AY, float AZ, bool APositive)
{
	// Save Old values
	float oldx = FX;
	float oldy = FY;
	float oldz = FZ;
	
	// The positive path applies Z, then Y, then X; the negative path applies the negated angles in
	// reverse order, X, Y, Z, so it undoes a positive rotation by the same angles. For example
	// (1,0,0) turned positively by pi/2 about Z becomes (0,1,0), and the negative call returns it
	// to (1,0,0) up to rounding.
	if (APositive)
	{
		// Rotate on Z Axis
		FX = (float)((oldx*Math.Cos(AZ))-(oldy*Math.Sin(AZ)));
		FY = (float)((oldx*Math.Sin(AZ))+(oldy*Math.Cos(AZ)));
		// Rotation writes the fields directly and does not raise OnAssigned, as Scale and
		// Translate also do not.
		FZ = oldz;
		// Rotate on Y Axis 
		oldx = FX;
		oldy = FY;
		oldz = FZ;
		FX = (float)((oldz*Math.Sin(AY))+(oldx*Math.Cos(AY))); 
		FY = oldy;
		FZ = (float)((oldz*Math.Cos(AY))-(oldx*Math.Sin(AY))); 
		// Rotate on X Axis
		oldx = FX;
		oldy = FY;
		oldz = FZ;
		FX = oldx;
		FY = (float)((oldy*Math.Cos(AX))-(oldz*Math.Sin(AX)));
		FZ = (float)((oldy*Math.Sin(AX))+(oldz*Math.Cos(AX))); 
	}
	else
	{
		// Rotate on X Axis
		FX = oldx;
		FY = (float)((oldy*Math.Cos(-AX))-(oldz*Math.Sin(-AX)));
		FZ = (float)((oldy*Math.Sin(-AX))+(oldz*Math.Cos(-AX))); 
		// Rotate on Y Axis 
		oldx = FX;
		oldy = FY;
		oldz = FZ;
		FX = (float)((oldz*Math.Sin(-AY))+(oldx*Math.Cos(-AY))); 
		FY = oldy;
		FZ = (float)((oldz*Math.Cos(-AY))-(oldx*Math.Sin(-AY))); 
		// Rotate on Z Axis
		oldx = FX;
		oldy = FY;
		oldz = FZ;
		FX = (float)((oldx*Math.Cos(-AZ))-(oldy*Math.Sin(-AZ)));
		FY = (float)((oldx*Math.Sin(-AZ))+(oldy*Math.Cos(-AZ)));
		FZ = oldz;
	}
	return true;
}

/// <summary>The rotate procedure rotates the coordinates values around a vector in radians around the 0 crosspoint.</summary>
/// <param name="ACoordinate">The rotation vector</param>
/// <param name="APositive">True, if the rotation direction is clockwise</param>
/// <returns>True, if the values could be rotated</returns>
public bool Rotate(Coordinate ACoordinate, bool APositive)
{
	bool res = false;
	if (ACoordinate!=null)
	{
		res = Rotate(ACoordinate.X,ACoordinate.Y,ACoordinate.Z,APositive);
	}
	return res;
}

/// <summary>The scale function scales the x,y,z vector values of the coordinates</summary>
/// <param name="AX">The X scaling value</param>
/// <param name="AY">The Y scaling value</param>
/// <param name="AZ">The Z scaling value</param>
/// <param name="AMultiplier">The scaling multiplier</param>
/// <param name="APositive">True, if the scaling direction is up</param>
/// <returns>True, if the values were scaled</returns>
public bool Scale(float AX, float AY, float AZ, float AMultiplier, bool APositive)
{
	bool res = false;
	if (APositive)
	{
		FX *= AX*AMultiplier;
		FY *= AY*AMultiplier;
		FZ *= AZ*AMultiplier;
		res = true;
	}
	else if ((AMultiplier!=0.0)&&(AX!=0.0)&&(AY!=0.0)&&(AZ!=0.0))
	{
		// Divides by the same products the positive branch multiplies by, so a negative call
		// undoes a positive one. For example X=6 scaled up by (2,1,1) with multiplier 1.5 gives
		// 18, and scaling down returns 6.
		FX /= AX*AMultiplier;
		FY /= AY*AMultiplier;
		FZ /= AZ*AMultiplier;
		res = true;
	}	
	return res;
}

/// <summary>The scale procedure scales the x,y,z vector values of the coordinates</summary>
/// <param name="ACoordinate">The coordinate to scale</param>
/// <param name="AMultiplier">The scaling multiplier</param>
/// <param name="APositive">True, if the scaling direction is up</param>
/// <returns>True, if the values were scaled</returns>
public bool Scale(Coordinate ACoordinate, float AMultiplier, bool APositive)
{
	bool res = false;
	if (ACoordinate!=null)
	{
		res = Scale(ACoordinate.X,ACoordinate.Y,ACoordinate.Z,AMultiplier,APositive);
	}
	return res;
}

/// <summary>The translate function adds a vector to the actual coordinates</summary>
/// <param name="AX">The X translation value</param>
/// <param name="AY">The Y translation value</param>
/// <param name="AZ">The Z translation value</param>
/// <param name="APositive">True, if the direction is up (add)</param>
/// <returns>True, if the vector could be added</returns>
public bool Translate(float AX, float AY, float AZ, bool APositive)
{
	if (APositive)
	{
		FX += AX;
		FY += AY;
		FZ += AZ;
	}
	else 
	{
		FX -= AX;
		FY -= AY;
		FZ -= AZ;
	}
	return true;
}

/// <summary>The translate procedure translates a vector to the actual coordinates</summary>
/// <param name="ACoordinate">The vector to add/subtract</param>
/// <param name="APositive">True, if the direction is up (add)</param>
/// <returns>True, if the vector could be added/subtracted</returns>
public bool Translate(Coordinate ACoordinate, bool APositive)
{
	bool res = false;
	if (ACoordinate!=null)
	{
		res = Translate(ACoordinate.X,ACoordinate.Y,ACoordinate.Z,APositive);
	}
	return res;
}

/// <summary>The DegToRad function converts degrees to radians</summary>
/// <param name="AAngle">The angle in degrees</param>
/// <returns>The angle in radians</returns>
public static float DegToRad(float AAngle)
{
	// Divides before multiplying by pi, so 180 degrees gives pi and 90 gives about 1.5708.
	return (float)(AAngle/180.0F*Math.PI);
}

/// <summary>The RadToDeg function converts radians to degrees</summary>
/// <param name="AAngle">The angle in radians</param>
/// <returns>The angle in degrees</returns>
public static float RadToDeg(float AAngle)
{
	// The result is narrowed to float, so a round trip through DegToRad may differ in the last
	// digits.
	return (float)(AAngle/Math.PI*180.0);
}

}

}
