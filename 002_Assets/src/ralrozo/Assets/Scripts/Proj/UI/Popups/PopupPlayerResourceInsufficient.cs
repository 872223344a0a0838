/*
 * Popup with no behaviour of its own beyond PopupBase.
 */
using UnityEngine;

public class PopupPlayerResourceInsufficient : PopupBase
{

}
