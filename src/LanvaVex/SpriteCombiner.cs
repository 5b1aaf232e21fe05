/*
 * Component that holds one mesh; Unity adds a MeshFilter and MeshRenderer beside it.
 */
using UnityEngine;

namespace LanvaVex
{
	[RequireComponent( typeof( MeshFilter))]
	[RequireComponent( typeof( MeshRenderer))]
	public class SpriteCombiner : MonoBehaviour
	{
	    public Mesh CombinedMesh;
	}		
}
