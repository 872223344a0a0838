/*
 * Shows a level as a row of grid sprites sorted by name, enabling and numbering the first ones up
 * to the level and blanking the rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class WidgetBonusLevel : MonoBehaviour
{
	private List<UISprite> m_sprites;
	private List<UILabel> m_labels;
	private UIGrid m_grid;

	public void set_level(int level)
	{
		if(m_grid == null)
		{
			m_grid = GetComponentInChildren<UIGrid>();
		}

		// Initialize sprites and labels.
		if(m_sprites == null)
		{
			m_sprites = new List<UISprite>();
			m_labels = new List<UILabel>();

			foreach(Transform tran in m_grid.transform)
			{
				m_sprites.Add(tran.GetComponent<UISprite>());
			}

			// Sort the sprites by their name.
			m_sprites.Sort((UISprite x, UISprite y) => { return x.name.CompareTo(y.name); });

			foreach(UISprite sprite in m_sprites)
			{
				m_labels.Add(sprite.GetComponentInChildren<UILabel>());
			}
		}

		// With level 3, indices 0 to 2 are enabled and labelled "1" to "3", and every later sprite
		// is disabled with empty text; level 0 or below hides them all.
		for(int i = 0; i < m_sprites.Count; i++)
		{
			m_sprites[i].enabled = (i <= level - 1);
			m_labels[i].text = i <= level - 1 ? (i+1).ToString("N0") : string.Empty;
		}
	}
}
