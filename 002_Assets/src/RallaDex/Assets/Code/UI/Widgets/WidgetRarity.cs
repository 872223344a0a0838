using UnityEngine;

public class WidgetRarity : MonoBehaviour
{
    [SerializeField]
    int[] m_cell_widths;

    [SerializeField]
    bool m_recenter; // should adjust the position of the grid to center it against the widget as grid gets reduced.

    UISprite[] m_sprites;
    UIGrid m_grid;

    public void set_rarity(LootPrizeRarity rarity)
    {
        if (m_grid == null)
            m_grid = GetComponentInChildren<UIGrid>();

        m_sprites = SortingHelper.get_sorted_component_list<UISprite>(m_grid, true);

        for (int i = 0; i < m_sprites.Length; i++)
        {
            NGUITools.SetActive(m_sprites[i], i <= (int)rarity - 1);
        }

        m_grid.cellWidth = m_cell_widths[(int)rarity];

        if (m_recenter)
            m_grid.transform.localPosition = new Vector3(((int)rarity - 1) * -0.5f * m_grid.cellWidth, m_grid.transform.localPosition.y, 0);

        m_grid.Reposition();
    }
}
