using UnityEngine;

/// <summary>
/// Both methods return -1 on every platform here, so callers must treat -1 as not available.
/// </summary>
public class GetFreeMemoryWrapper : MonoBehaviour
{
	/// <summary>
	/// Gets the amout of free memory on the current device. Returns -1 if it is not possible on the current platform.
	/// </summary>
	/// <returns>The free memory in bytes.</returns>
	public static int GetFreeMemoryBytes()
	{
        if(Application.isEditor) {
			return -1;
		}

        return -1;
	}

	/// <summary>
	/// Gets the total memory on the current device. Returns -1 if it is not possible on the current platform.
	/// </summary>
	/// <returns>The total memory in bytes.</returns>
	public static int GetTotalMemoryBytes()
	{
        if(Application.isEditor) {
			return -1;
		}

        return -1;
    }
}
