// Engine stand-in: AudioSource; nothing is heard.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public void Play() { }
	}
}
