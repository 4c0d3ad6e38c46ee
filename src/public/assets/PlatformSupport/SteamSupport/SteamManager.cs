using UnityEngine;
#if UNITY_STANDALONE_WIN
using Steamworks;
#endif

class SteamManager : MonoBehaviour {}
