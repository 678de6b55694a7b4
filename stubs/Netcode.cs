// Stand-in for Unity Netcode: one host and no network, so spawning runs OnNetworkSpawn and values stay local.
using UnityEngine;

namespace Unity.Netcode
{
  public class NetworkBehaviour : MonoBehaviour
  {
    public virtual void OnNetworkSpawn() { }
    public virtual void OnNetworkDespawn() { }
  }

  public class NetworkObject : Component
  {
    /// <summary>
    /// Runs OnNetworkSpawn on this object's behaviours at once, with no NetworkManager needed,
    /// unlike Netcode, which refuses to spawn unless a server or host is listening.
    /// </summary>
    public void Spawn()
    {
      foreach (var behaviour in gameObject.GetComponents<NetworkBehaviour>())
        behaviour.OnNetworkSpawn();
    }

    public void Despawn()
    {
      foreach (var behaviour in gameObject.GetComponents<NetworkBehaviour>())
        behaviour.OnNetworkDespawn();
      Object.Destroy(gameObject);
    }
  }

  public class NetworkVariable<T>
  {
    public T Value { get; set; }
    public NetworkVariable(T value = default) => Value = value;
  }

  public struct ServerRpcParams { }

  public class NetworkAnimator : NetworkBehaviour
  {
    public void SetTrigger(string trigger) => GetComponent<Animator>().parameters[trigger] = true;
  }
}
