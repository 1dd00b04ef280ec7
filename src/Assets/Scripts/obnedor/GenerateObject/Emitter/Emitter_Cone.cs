/*
 * Samples a start position and direction inside a cone. EmitterBase owns a single PosDirection
 * that starts at the origin pointing along +X, and getSample overwrites and returns that same
 * instance on every call. The direction is the CenterVector tilted by a random angle up to
 * AngleDegree and spun by a random angle about the center. The position lies along that direction,
 * at a random distance governed by Radius.
 */
using UnityEngine;

namespace Obnedor {
[System.Serializable]
public class PosDirection {
	public Vector3	position;
	public Vector3	direction;
}
public class EmitterBase {
	public PosDirection posDir = new PosDirection();

	// constructor
	public EmitterBase() {
		posDir.position = new Vector3(0.0f, 0.0f, 0.0f);
		posDir.direction = new Vector3(1.0f, 0.0f, 0.0f);
	}
}
[System.Serializable]
public class EmitterCone {
	public bool Active;
	public Vector3	CenterVector;
	public float	Radius = 1.0f;
	public float	AngleDegree = 45.0f;
	public bool		EnableX = true;
	public bool		EnableY = true;
	public bool		EnableZ = true;
}
public class Emitter_Cone : EmitterBase {

	// constructor
	public Emitter_Cone() {
	}

	public PosDirection getSample(EmitterCone ecPrm) {
		Vector3 v;
		// Permutes the components of CenterVector into a second vector v, and the cross product
		// then gives an axis perpendicular to the center. Example: a center of (1,0,0) gives v =
		// (0,1,0), and the cross product gives the axis (0,0,-1).
		if(ecPrm.CenterVector.x != ecPrm.CenterVector.y) v = new Vector3(ecPrm.CenterVector.y, ecPrm.CenterVector.x, ecPrm.CenterVector.z);
		else if (ecPrm.CenterVector.x != ecPrm.CenterVector.z) v = new Vector3(ecPrm.CenterVector.z, ecPrm.CenterVector.x, ecPrm.CenterVector.x);
		else v = new Vector3(ecPrm.CenterVector.x, -ecPrm.CenterVector.z, ecPrm.CenterVector.y);
		v = Vector3.Cross(v ,ecPrm.CenterVector);
		v.Normalize();
		// Tilts the center about that perpendicular axis by the angle from
		// random10000(AngleDegree).
		float angle = ObnedorTools.random10000(ecPrm.AngleDegree);
		Matrix4x4 m = ObnedorTools.makeRotationMatrix(v, angle);
		posDir.direction = m.MultiplyVector(ecPrm.CenterVector);
		
		// Spins the tilted direction about the center by an angle from random10000(360), so
		// samples spread around the cone.
		angle = ObnedorTools.random10000(360f);
		m = ObnedorTools.makeRotationMatrix(ecPrm.CenterVector, angle);
		posDir.direction = m.MultiplyVector(posDir.direction);
		
		// Zeroing disabled axes before normalizing keeps samples in the enabled plane or line. If
		// every remaining component is zero, Normalize leaves a zero vector.
		if(!ecPrm.EnableX) posDir.direction.x = 0.0f;
		if(!ecPrm.EnableY) posDir.direction.y = 0.0f;
		if(!ecPrm.EnableZ) posDir.direction.z = 0.0f;
		posDir.direction.Normalize();
		
		// The position is the unit direction scaled by random10000(Radius).
		posDir.position = posDir.direction * ObnedorTools.random10000(ecPrm.Radius);
		return posDir;
	}
}
}
