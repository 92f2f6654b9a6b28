using UnityEngine;

namespace DraneTro.TextureGenerators
{
	[System.Serializable]
	public struct TextureGeneratorColor
	{
		/// <summary>Color value</summary>
		public Color color;
		
		/// <summary>Change in percentage for a certain color to spawn on the texture. 100 = guaranteed.</summary>
		public float chance;
	}
}
