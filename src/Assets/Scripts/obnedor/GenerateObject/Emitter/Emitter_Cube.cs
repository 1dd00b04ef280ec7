/*
 * Samples start positions in a box for the generator. getSample fills the shared PosDirection with
 * a random point per axis, offset by half the box size. Every sample gets the same direction:
 * Direction normalized and scaled to DirectionSize.
 */
using UnityEngine;

namespace Obnedor {
[System.Serializable]
public class EmitterCube {
	public bool Active;
	public Vector3	BoxSize;
	public Vector3	Direction;
	public float	DirectionSize;
}
public class Emitter_Cube : EmitterBase {

	// constructor
	public Emitter_Cube() {
	}

	public PosDirection getSample(EmitterCube ecPrm) {
		// Each axis is drawn from random10000 of that axis's size, then shifted by half the size.
		posDir.position.x = ObnedorTools.random10000(ecPrm.BoxSize.x) - ecPrm.BoxSize.x / 2.0f;
		posDir.position.y = ObnedorTools.random10000(ecPrm.BoxSize.y) - ecPrm.BoxSize.y / 2.0f;
		posDir.position.z = ObnedorTools.random10000(ecPrm.BoxSize.z) - ecPrm.BoxSize.z / 2.0f;
		// A zero Direction normalizes to zero, so the samples then start without movement.
		posDir.direction = Vector3.Normalize(ObnedorTools.copyVector3(ecPrm.Direction));
		posDir.direction *= ecPrm.DirectionSize;
		return posDir;
	}
}
}
