// Stand-in for the Amazon in-app purchasing plugin's event receiver (a GameObject component the game adds on
// Amazon devices). There is no Amazon store here, so it receives nothing.
using UnityEngine;

public class AmazonIAPManager : MonoBehaviour
{
}
