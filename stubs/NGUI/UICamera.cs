// Stand-in for NGUI's UICamera: the camera component that turns touches into OnPress / OnClick
// messages. Here the host sends those messages itself; the game only switches it on and off.
using UnityEngine;

public class UICamera : MonoBehaviour
{
}
