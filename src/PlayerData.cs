/*
 * Keeps credits, progress and a sound flag in one static instance and saves them to PlayerPrefs
 * under keys that share a fixed prefix. The prefix key alone marks that a save exists.
 * LoadFromPrefs changes nothing without it, and SaveToPrefs clears the old keys before writing
 * again.
 */
using UnityEngine;

class PlayerData
{
	public class cPlayerData
	{
		private string     m_strDataPrefs ="Marble";

		public int              m_nCredits;
		public int              m_nProgress;
		/// <summary>
		/// Holds 1 for sound on and 0 for off; IsSoundEnabled treats any positive value as on.
		/// </summary>
		public int              m_bEnableSound;

		public cPlayerData()
		{
			Init();
		}

		public void Init()
		{
			m_nCredits          = 0;
			m_nProgress         = 0;
			m_bEnableSound      = 1;
		}

		public void SaveToPrefs()
		{
			ClearPrefs();

			PlayerPrefs.SetInt(m_strDataPrefs, 1);

			PlayerPrefs.SetInt(m_strDataPrefs+"$credits", m_nCredits);
			PlayerPrefs.SetInt(m_strDataPrefs+"$progress", m_nProgress);
			PlayerPrefs.SetInt(m_strDataPrefs+"$sound", m_bEnableSound);
		}

		public void LoadFromPrefs()
		{
			// When no save exists, the fields keep their current values, which are the Init
			// defaults on a fresh instance.
			if (PlayerPrefs.HasKey(m_strDataPrefs))
			{
				m_nCredits = PlayerPrefs.GetInt(m_strDataPrefs+"$credits");
				m_nProgress = PlayerPrefs.GetInt(m_strDataPrefs+"$progress");
				m_bEnableSound = PlayerPrefs.GetInt(m_strDataPrefs+"$sound");
			}
		}

		public void ClearPrefs()
		{
			// Deletion runs only when the marker key exists, so the three value keys are untouched
			// if the marker is missing.
			if (PlayerPrefs.HasKey(m_strDataPrefs))
			{
				PlayerPrefs.DeleteKey(m_strDataPrefs);
				PlayerPrefs.DeleteKey(m_strDataPrefs+"$credits");
				PlayerPrefs.DeleteKey(m_strDataPrefs+"$progress");
				PlayerPrefs.DeleteKey(m_strDataPrefs+"$sound");
			}
		}
	}

	public static     cPlayerData              Instance = new cPlayerData();

	public static void SaveToPrefs()
	{
		Instance.SaveToPrefs();
	}

	public static void LoadFromPrefs()
	{
		Instance.LoadFromPrefs();
	}

	public static void EnableSound(bool enable)
	{
		Instance.m_bEnableSound = (enable)?1:0;
	}

	public static bool IsSoundEnabled()
	{
		return (Instance.m_bEnableSound>0);
	}

	public static int GetProgress()
	{
		return Instance.m_nProgress;
	}

	public static void SetProgress(int progress)
	{
		Instance.m_nProgress = progress;
	}

	public static void AddProgress(int progress)
	{
		Instance.m_nProgress += progress;
	}

}
