/*
 * Places this object on the first vertex of a ProBuilder face, with its up axis along the face's
 * world-space normal.
 */
using UnityEngine;
using UnityEngine.ProBuilder;

public class Perimeter : MonoBehaviour {

	public void Align(ProBuilderMesh mesh, Face face) {
		var pbVertices = mesh.GetVertices(face.indexes);

		// The inverse-transpose keeps the normal perpendicular to the face under non-uniform
		// scale.
		var normal = mesh.transform.localToWorldMatrix.inverse.transpose.MultiplyVector(UnityEngine.ProBuilder.Math.Normal(mesh, face)).normalized;
		var position = mesh.transform.TransformPoint(pbVertices[0].position);

		this.transform.position = position;
		this.transform.rotation = Quaternion.FromToRotation(Vector3.up, normal);
	}
}
