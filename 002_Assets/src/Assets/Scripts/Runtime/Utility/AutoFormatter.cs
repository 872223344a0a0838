/*
 * Empty component that is marked to also run in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoFormatter : MonoBehaviour {

}
