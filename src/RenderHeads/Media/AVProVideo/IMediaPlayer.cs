#if (UNITY_5 || UNITY_5_3_OR_NEWER)
#define UNITY_5_OR_NEWER
#endif

using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
	public enum StereoPacking
	{
		None,
		TopBottom,
		LeftRight,
	}

	public enum ErrorCode
	{
		None = 0,
		LoadFailed = 100,
	}

	/// <summary>
	/// The interface to a media player.
	/// This is primarily implemented by the native MediaPlayer, but can be implemented for other
	/// classes like a MediaPlayerProxy to make the use of MediaPlayer more modular.
	/// </summary>
	public interface IMediaPlayer
	{
		void Update();
		void Render();
	}

	/// <summary>
	/// The interface to a media producer.  This is primarily implemented by the MediaPlayer (via the Media class).
	///	The interface is primarily used by the Display and Resolve classes.
	/// </summary>
	public interface IMediaProducer
	{
		Texture GetTexture();
		int GetTextureFrameCount();
		bool RequiresVerticalFlip();
	}

	/// <summary>
	/// The set of supported platforms
	/// </summary>
	public enum Platform
	{
		Windows,
		MacOSX,
		iOS,
		tvOS,
		Android,
		WindowsPhone,
		WindowsUWP,

		Count,
		Unknown = 100
	}
}
