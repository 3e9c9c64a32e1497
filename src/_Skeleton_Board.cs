// TEMPORARY signature skeleton (issue 6); replaced by the real classes, then deleted.
using UnityEngine;
public class PlayerController : MonoBehaviour {
  public static PlayerController instance;
  public GameObject characterObject;
  public bool playerInControl;
  public void SetFirstNode(NodeScript start, bool showGlow = true) {}
  public void GoToStartingPosition(NodeScript start) {}
  public void DropPlayerToStart(NodeScript start) {}
  public void LiftPlayer() {}
  public void PlayDeathAnimation() {}
  public void ResetChosenNodes() {}
  public void RevivePlayer(NodeScript start) {}
  public void ClearPathForHint() {}
  public void TravelPathToScore(float pointsPerTile) {}
}
public class TargetParticles : MonoBehaviour { public void SetTargetAndMove(Transform target, int seconds) {} }
