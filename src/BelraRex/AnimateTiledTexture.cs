/*
 * Plays a sprite-sheet animation by moving a material's texture offset across a grid of tiles.
 * Start takes the renderer's own material if none is assigned and scales the texture to one tile.
 * LateUpdate then advances fractional column and row counters and snaps the offset to whole tiles.
 */
using UnityEngine;
 
namespace BelraRex
{
	public class AnimateTiledTexture : MonoBehaviour
	{
		public Material material;

		public Vector2 columnsAndRows = new Vector2(1f, 1f);

		public float playbackSpeed = 1f;

		private Vector2 scale = new Vector2(1f, 1f);
		private Vector2 offset = new Vector2(0f, 0f);

		private Vector2 playbackSpeedDividedByColumnsAndRows = new Vector2(0f, 0f);

		private void Start()
		{
			if (material == null && GetComponent<Renderer>().material != null)
			{
				material = GetComponent<Renderer>().material;
			}

			if (material != null)
			{
				// Size (space) for each tiled element
				scale = new Vector2(1f / columnsAndRows.x, 1f / columnsAndRows.y);
				playbackSpeedDividedByColumnsAndRows = new Vector2(playbackSpeed / columnsAndRows.x, playbackSpeed / columnsAndRows.y);

				// Apply to our material
				material.mainTextureScale = scale;
			}	
		}

		/// <summary>
		/// The column counter gains playbackSpeed per second and the row counter playbackSpeed
		/// divided by columns. With 4 columns and speed 8, that shows 8 tiles a second and drops
		/// one row every half second.
		/// </summary>
		private void LateUpdate()
		{
			if (material != null)
			{
				// Offset from zero 
				offset = new Vector2(Mathf.Repeat(offset.x + playbackSpeed * Time.deltaTime, columnsAndRows.x), Mathf.Repeat(offset.y + playbackSpeedDividedByColumnsAndRows.x * Time.deltaTime, columnsAndRows.y));

				// Apply to our material

				material.mainTextureOffset = new Vector2(Mathf.FloorToInt(offset.x) * scale.x, Mathf.FloorToInt(offset.y) * scale.y);
			}
		}
	}
}
