// Stand-ins for the two classes of the first-person kit that the scripts use; the kit is not had here.
using UnityEngine;

public class vp_FPPlayerDamageHandler : MonoBehaviour {
	public static float energy = 1;
}

public class vp_SimpleCrosshair : MonoBehaviour {
}
