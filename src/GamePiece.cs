/*
 * Holds a board piece's grid position, type and bonus data and gives its child spin component the
 * initial speed at start. It also wraps a falling, non-kinematic piece back to the top when it
 * drops too low.
 */
using UnityEngine;

public class GamePiece : MonoBehaviour {
    public int xPos;
    public int yPos;
    public PieceType pieceType;  
    public float counter;
    public BonusType bonusType;
    public GameObject warningObject;
    public Vector3 lastVelocity;
    public float initialSpinSpeed;

    public static GamePiece getGamePiece(GameObject g) {
        GamePiece gp = g.GetComponent<GamePiece>();
        if (gp == null) {
            Debug.Log("Didnt find GamePiece on " + g.name);
        }
        return gp;
    }
	void Start () {
        YAxisSpinWithZWobble ywz = GetComponentInChildren<YAxisSpinWithZWobble>();
        if (ywz != null) {
            ywz.spinSpeed = initialSpinSpeed;
        }
	}
	
	// Update is called once per frame
	void Update () {
	    if (gameObject.activeInHierarchy && rigidbody2D != null && !rigidbody2D.isKinematic) {
            // Below local y -350 the piece moves up 720 and stops; for example, y -360 becomes
            // 360.
            if (transform.localPosition.y < -350) {
                transform.localPosition += new Vector3(0, 720, 0);
                rigidbody2D.velocity = Vector2.zero;
            }
        }
	}
}
