// Stand-in for Unity's UnityEngine.Video.VideoPlayer, VideoAspectRatio, VideoAudioOutputMode and VideoRenderMode: keeps its settings; nothing is decoded or shown, so a prepared video ends as soon as it is played.
using UnityEngine;

namespace UnityEngine.Video
{
	public enum VideoRenderMode
	{
		CameraFarPlane = 0,
		CameraNearPlane = 1,
		RenderTexture = 2,
	}

	public enum VideoAspectRatio
	{
		FitInside = 3,
	}

	public enum VideoAudioOutputMode
	{
		None = 0,
		AudioSource = 1,
		Direct = 2,
	}

	public sealed class VideoPlayer : Behaviour
	{
		AudioSource[] m_TargetAudioSources = new AudioSource[0];

		public string url { get; set; }
		public bool isLooping { get; set; }
		public bool waitForFirstFrame { get; set; } = true;
		public VideoRenderMode renderMode { get; set; } = VideoRenderMode.CameraFarPlane;
		public RenderTexture targetTexture { get; set; }
		public VideoAspectRatio aspectRatio { get; set; } = VideoAspectRatio.FitInside;
		public VideoAudioOutputMode audioOutputMode { get; set; } = VideoAudioOutputMode.Direct;

		public bool isPrepared { get; private set; }

		/// <summary>Always false: with no frames to show, playback is over as soon as it starts.</summary>
		public bool isPlaying { get { return false; } }

		public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
		{
			if (trackIndex >= m_TargetAudioSources.Length) System.Array.Resize(ref m_TargetAudioSources, trackIndex + 1);
			m_TargetAudioSources[trackIndex] = source;
		}

		/// <summary>There is nothing to decode, so the player is ready at once.</summary>
		public void Prepare()
		{
			isPrepared = true;
		}

		public void Play()
		{
			if (!isPrepared) Prepare();
		}

		public void Stop()
		{
			isPrepared = false;
		}
	}
}
