/*
 * A component whose only state is a public reference to a Chunk.
 */
using UnityEngine;

public class ChunkBlock : MonoBehaviour
{
	public Chunk myChunk;
}
