/*
 * MeshGeneratorDelegate receives MeshGeneratorBuffers by value, so changes to the array contents
 * reach the caller's arrays, but reassigning vertexCount does not.
 */
using UnityEngine;
using Spine;

namespace Spine.Unity
{
  public struct MeshGeneratorBuffers
  {
    public int vertexCount;
    public Vector3[] vertexBuffer;
    public Vector2[] uvBuffer;
    public Color32[] colorBuffer;
    public MeshGenerator meshGenerator;
  }

  public delegate void MeshGeneratorDelegate(MeshGeneratorBuffers buffers);
}
