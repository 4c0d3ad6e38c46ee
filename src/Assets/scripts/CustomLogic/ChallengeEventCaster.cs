/*
 * Turns 2D physics contacts and the object's own destruction into notifications on
 * NotificationCenter.DefaultCenter, named after ChallengeEventTypeEnum values. Each notification
 * carries a Hashtable payload and is first logged through Registry.challengeSetup. Init should run
 * before physics callbacks are expected, since an object without a Collider2D never receives them.
 */
using UnityEngine;
using System.Collections;

public class ChallengeEventCaster : MonoBehaviour {
    /// <summary>
    /// Sent as "ID" in every payload; it is also read from the other object as "OtherID" when that
    /// object has this component.
    /// </summary>
    public string ID;

    // Use this for initialization
    void Start() {

    }

    public void Init() {
        // Adds a collider only when none exists and a child sprite is present; otherwise the
        // object stays as it is.
        if (this.GetComponent<Collider2D>() == null) {
            if (this.GetComponentInChildren<SpriteRenderer>()) {
                this.gameObject.AddComponent<CircleCollider2D>();
                this.gameObject.GetComponent<CircleCollider2D>().isTrigger = true;
                // The radius is half the sprite's world-space width, so a sprite 2 units wide
                // gives a radius of 1.
                this.gameObject.GetComponent<CircleCollider2D>().radius = this.GetComponentInChildren<SpriteRenderer>().bounds.size.x / 2;
            }
        }
    }

    // Update is called once per frame
    void Update() {

    }

    void OnTriggerEnter2D(Collider2D other) {
        Hashtable table = new Hashtable();
        table["ID"] = ID;
        table["FromTag"] = this.tag;
        table["OtherTag"] = other.tag;
        table["OtherName"] = other.name;
        if (other.gameObject.GetComponent<ChallengeEventCaster>() != null) {
            table["OtherID"] = other.gameObject.GetComponent<ChallengeEventCaster>().ID;
        }
        else {
            // An empty string marks a contact with an object that has no ChallengeEventCaster.
            table["OtherID"] = string.Empty;
        }
        Registry.challengeSetup.Log("TriggerEnter event dispatched : from: " + this.name + " [ " + this.tag + " ] that collide with " + other.name + " [ " + table["OtherTag"] + " ]");
        NotificationCenter.DefaultCenter.PostNotification(this, ChallengeEventTypeEnum.TriggerEnter.ToString(), table);
    }

    void OnCollisionEnter2D(Collision2D collision) {
        Hashtable table = new Hashtable();
        table["ID"] = ID;
        table["FromTag"] = this.tag;
        // The hit collider's tag is preferred, because it can differ from the root object's tag
        // when the collider sits on a child.
        table["OtherTag"] = collision.collider != null ? collision.collider.tag : collision.gameObject.tag;
        table["OtherName"] = collision.gameObject.name;
        if (collision.gameObject.GetComponent<ChallengeEventCaster>() != null) {
            table["OtherID"] = collision.gameObject.GetComponent<ChallengeEventCaster>().ID;
        }
        else {
            table["OtherID"] = string.Empty;
        }
        Registry.challengeSetup.Log("CollisionEnter event dispatched : from: " + this.name + " [ " + this.tag + " ] that collide with " + collision.gameObject.name + " [ " + table["OtherTag"] + " ]" );
        NotificationCenter.DefaultCenter.PostNotification(this, ChallengeEventTypeEnum.CollisionEnter.ToString(), table);
    }

    // Destroy event
    void OnDestroy() {
        Hashtable table = new Hashtable();
        // Destruction payloads carry only the ID, with no other-object keys.
        table["ID"] = ID;
        Registry.challengeSetup.Log("ElementDestroyed event dispatched : from: " + this.name + "  with ID : " + ID);
        NotificationCenter.DefaultCenter.PostNotification(this, ChallengeEventTypeEnum.ElementDestroyed.ToString(), table);
    }
}
