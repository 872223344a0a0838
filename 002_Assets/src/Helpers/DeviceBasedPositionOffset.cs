/*
 * Sets the local position once in Awake from per-platform config lists. Amazon is checked first,
 * then iOS; all other platforms use the Google list. For Amazon and Google, the first entry marked
 * AllDevices supplies the position. An empty list, or one without such an entry, leaves the
 * position unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeviceBasedPositionOffset : MonoBehaviour
{
	void Awake()
	{
		if(Platforms.IsAmazon)
		{
			process_amazon();
		}
		else if(Platforms.IsiOS)
		{
			process_iphone();
		}
		else
		{
			process_google();
		}
	}

	void process_amazon()
	{
		foreach(AmazonConfig config in m_amazon_configs)
		{
			if(config.AllDevices)
			{
				// Assigns rather than adds, so the offset becomes the final local position.
				transform.localPosition = config.Offset;

				break;
			}
		}
	}

	void process_google()
	{
		foreach(GoogleConfig config in m_google_configs)
		{
			if(config.AllDevices)
			{
				transform.localPosition = config.Offset;

				break;
			}
		}
	}

	void process_iphone()
	{
	}

	[SerializeField] List<AmazonConfig> m_amazon_configs;
	[System.Serializable]
	class AmazonConfig
	{
		public bool AllDevices;

		public Vector3 Offset = MathHelper.VECTOR3_ZERO;
	}

	[SerializeField] List<GoogleConfig> m_google_configs;
	[System.Serializable]
	class GoogleConfig
	{
		public bool AllDevices;

		public Vector3 Offset = MathHelper.VECTOR3_ZERO;
	}

	[SerializeField] List<iPhoneConfig> m_iphone_configs;
	[System.Serializable]
	class iPhoneConfig
	{
		public bool AllGenerations;

		public iPhoneGeneration Generation;

		public Vector3 Offset = MathHelper.VECTOR3_ZERO;
	}
}
