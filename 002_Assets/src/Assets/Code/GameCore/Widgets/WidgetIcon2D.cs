/*
 * Shows an icon through either a UISprite or a UITexture found on the same GameObject, scales it
 * to fit optional width and height limits, and mirrors each change onto an optional silhouette
 * icon. validate picks the component lazily and pushes the current image to the silhouette. The
 * change methods run validate first and then clamp_size, which resets the widget to its native
 * size before shrinking it.
 */
using UnityEngine;

public class WidgetIcon2D : MonoBehaviour
{
	public UISprite Sprite
	{
		get
		{
			validate();
			return m_sprite;
		}
	}

	public UITexture Texture
	{
		get
		{
			validate();
			return m_texture;
		}
	}

	public int MaxWidth
	{
		get
		{
			return m_max_width;
		}
		set
		{
			m_max_width = value;
			clamp_size();
		}
	}

	public int MaxHeight
	{
		get
		{
			return m_max_height;
		}
		set
		{
			m_max_height = value;
			clamp_size();
		}
	}

	public Transform Center
	{
		get
		{
			if (m_center == null)
			{
				m_center = GameHelper.add_child<Transform>(this, "Center");
			}
			// The position is recomputed on every read, so the child follows the sprite's current
			// local center.
			m_center.transform.localPosition = UIHelper.local_center(Sprite);
			return m_center;
		}
	}

	public void change_sprite(LootPrize prize)
	{
		change_sprite(prize.IconName, MonoBehaviourSingleton<UIManager>.Instance.get_atlas(prize.MachineType));
	}

	public void change_sprite(string sprite_name, UIAtlas atlas = null)
	{
		if (string.IsNullOrEmpty(sprite_name) || !validate())
		{
			return;
		}
		if (atlas != null)
		{
			m_sprite.atlas = atlas;
		}
		NGUITools.SetActive(base.gameObject, true);
		m_sprite.spriteName = sprite_name;
		clamp_size();
		if (m_silhouette != null)
		{
			m_silhouette.change_sprite(sprite_name, atlas);
		}
	}

	public void change_texture(string texture_name)
	{
		if (validate())
		{
			NGUITools.SetActive(base.gameObject, true);
			m_texture.mainTexture = (Resources.Load(texture_name, typeof(Texture2D)) as Texture2D);
			clamp_size();
			if (m_silhouette != null)
			{
				m_silhouette.change_texture(m_texture);
			}
		}
	}

	public void change_texture(UITexture texture)
	{
		if (!(texture == null) && validate())
		{
			NGUITools.SetActive(base.gameObject, true);
			m_texture.mainTexture = texture.mainTexture;
			clamp_size();
			if (m_silhouette != null)
			{
				m_silhouette.change_texture(texture);
			}
		}
	}

	public void unload_texture()
	{
		if (!(m_texture == null))
		{
			Texture mainTexture = m_texture.mainTexture;
			m_texture.mainTexture = null;
			Resources.UnloadAsset(mainTexture);
		}
	}

	public void clamp_size()
	{
		if (!validate())
		{
			return;
		}
		m_basic_sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		// Starting from the native pixel size gives the same result on repeated calls instead of
		// compounding earlier scaling.
		m_basic_sprite.MakePixelPerfect();
		float a = 1f;
		if (m_max_width > 0)
		{
			a = (float)m_max_width / (float)m_basic_sprite.width;
		}
		if (m_max_height > 0)
		{
			// When both limits are set, the smaller ratio wins: a 200x100 sprite with limits 100
			// and 80 gets min(0.5, 0.8) = 0.5 and becomes 100x50. With only a height limit of 80,
			// the width term is float.MaxValue, so the height ratio 0.8 is used.
			a = Mathf.Min((m_max_width > 0) ? a : float.MaxValue, (float)m_max_height / (float)m_basic_sprite.height);
		}
		if (m_clamp_scale)
		{
			// With clamping on, icons only shrink: a ratio of 2 for a small sprite becomes 1.
			a = Mathf.Clamp01(a);
		}
		m_basic_sprite.width = Mathf.FloorToInt((float)m_basic_sprite.width * a);
		m_basic_sprite.height = Mathf.FloorToInt((float)m_basic_sprite.height * a);
		if (m_silhouette != null)
		{
			m_silhouette.MaxWidth = m_max_width;
			m_silhouette.MaxHeight = m_max_height;
		}
	}

	private bool validate()
	{
		if (m_basic_sprite == null)
		{
			if (m_sprite == null)
			{
				m_sprite = GetComponent<UISprite>();
			}
			if (m_sprite != null)
			{
				m_sprite.type = UIBasicSprite.Type.Simple;
				m_basic_sprite = m_sprite;
			}
			if (m_texture == null)
			{
				m_texture = GetComponent<UITexture>();
			}
			// The texture is checked after the sprite, so it becomes the sizing target when both
			// components exist.
			if (m_texture != null)
			{
				m_basic_sprite = m_texture;
			}
		}
		// A silhouette on this same GameObject is dropped, so the widget never forwards changes to
		// itself or to a component beside it.
		if (m_silhouette != null && m_silhouette.gameObject == base.gameObject)
		{
			m_silhouette = null;
		}
		if (m_silhouette != null)
		{
			if (m_sprite != null)
			{
				m_silhouette.change_sprite(m_sprite.spriteName);
			}
			else
			{
				m_silhouette.change_texture(m_texture);
			}
		}
		return m_basic_sprite != null;
	}

	[HideInInspector]
	[SerializeField]
	private UISprite m_sprite;

	[HideInInspector]
	[SerializeField]
	private UITexture m_texture;

	[SerializeField]
	private WidgetIcon2D m_silhouette;

	[SerializeField]
	private int m_max_width;

	[SerializeField]
	private int m_max_height;

	[SerializeField]
	private bool m_clamp_scale;

	private UIBasicSprite m_basic_sprite;

	private Transform m_center;
}
