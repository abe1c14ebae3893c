/*
 * The sound driver. There is no audio device here, so it keeps the requests the game makes: the
 * music that plays, the last sound asked for on each channel, and the three volumes. snd_drv_ctrl
 * runs once a frame and lets each sound effect end after its time.
 */
using System.Collections.Generic;

namespace Slb
{
	public static class AudioTable
	{
		public const int CH_BGM = 0;
		public const int CH_MAX = 4;
	}

	public static class SndDrv
	{
		/// <summary>Frames that a sound effect stays on its channel.</summary>
		public const int SE_FRAMES = 15;

		/// <summary>The sound number playing on each channel, -1 for none; channel CH_BGM is the music.</summary>
		public static readonly int[] play_no = { -1, -1, -1, -1 };
		static readonly int[] play_time = new int[AudioTable.CH_MAX];
		/// <summary>Main, sound effect and jingle volumes, 0 to 1.</summary>
		public static float main_vol = 1f, se_vol = 1f, jingle_vol = 1f;
		/// <summary>Every request, in order: "bgm 3", "se 22 1", "stop 1".</summary>
		public static readonly List<string> log = new List<string>();

		public static void bgm_req(int no)
		{
			play_no[AudioTable.CH_BGM] = no;
			log.Add("bgm " + no);
		}

		public static void se_req(int no, int ch)
		{
			play_no[ch] = no;
			play_time[ch] = ch == AudioTable.CH_BGM ? -1 : SE_FRAMES;
			log.Add("se " + no + " " + ch);
		}

		public static void se_stop(int ch)
		{
			play_no[ch] = -1;
			log.Add("stop " + ch);
		}

		public static void vol_set(float main, float se, float jingle)
		{
			main_vol = main;
			se_vol = se;
			jingle_vol = jingle;
		}

		/// <summary>A jingle on the jingle channel ends the music that it cut in on.</summary>
		public static void jingle_play_chk()
		{
			if (play_no[3] != -1 && play_no[AudioTable.CH_BGM] != -1) log.Add("jingle over bgm " + play_no[AudioTable.CH_BGM]);
		}

		public static void snd_drv_ctrl()
		{
			for (int ch = 1; ch < AudioTable.CH_MAX; ch++)
			{
				if (play_no[ch] != -1 && play_time[ch] > 0 && --play_time[ch] == 0) play_no[ch] = -1;
			}
		}
	}
}
