// Stand-in for Unity's renderers, particles and TextMesh: they keep the state the game sets and
// reads back; nothing is drawn.

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] myMaterials = new Material[0];

		public bool enabled = true;

		public Material material
		{
			get
			{
				if (myMaterials.Length == 0) myMaterials = new[] { new Material(name) };
				return myMaterials[0];
			}
			set
			{
				if (myMaterials.Length == 0) myMaterials = new Material[1];
				else myMaterials = (Material[])myMaterials.Clone();
				myMaterials[0] = value;
			}
		}

		public Material[] materials
		{
			get { return (Material[])myMaterials.Clone(); }
			set { myMaterials = (Material[])value.Clone(); }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public bool loop = true;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}
}
