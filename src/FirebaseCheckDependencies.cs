using System.Threading.Tasks;
using UnityEngine;
using Firebase;

/// <summary>
/// Checks at start that Firebase can be used; analytics calls are made only when canUse is set.
/// </summary>
public class FirebaseCheckDependencies : MonoBehaviour {
    public static bool canUse;

    void Start() {
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            if (task.Result == DependencyStatus.Available) {
                canUse = true;
            }
        }, TaskContinuationOptions.ExecuteSynchronously);
    }
}
