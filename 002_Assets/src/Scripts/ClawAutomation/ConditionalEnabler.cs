/*
 * On Awake, sets each listed component's reflected enabled property to Application.isPlaying, so
 * it stays off in edit mode.
 */
using System.Reflection;

using UnityEngine;

public class ConditionalEnabler : MonoBehaviour 
{
	[SerializeField]
	private Component[] m_disable_in_edit_mode;

	private void Awake()
	{
		if(m_disable_in_edit_mode != null)
		{
			foreach (Component component in m_disable_in_edit_mode)
			{
				PropertyInfo prop_info = component.GetType().GetProperty("enabled");

				if (prop_info != null)
				{
					prop_info.SetValue(component, Application.isPlaying, null);
				}
			}
		}
	}
}
