/*
 * Creates a one-shot area blast. Start plays the effects, pushes nearby 2D bodies and turns on the
 * trigger collider. FixedUpdate turns that collider off again after a short count of physics
 * steps, so OnTriggerEnter2D can only deal damage inside that window. Damage depends on the
 * target's tag and on the DamageType. Before damaging a target, the owner's playerIntNum is
 * written into its lastHitBy, or -3 when there is no owner. Fields such as owner, damage and type
 * can be set right after Instantiate, because Start runs later.
 */
using UnityEngine;

public class DamageExplosion : MonoBehaviour {
    public GameObject explosionFX;
    public GameObject shockWaveGO;
    public float damage = 10f;
    public enum DamageType { Life, Energy, Both, None }

    public DamageType type;

    public Color color = Color.white;

    public PlayerInputCtrl owner;

    /// <summary>
    /// Number of physics steps the collider stays armed after Start; see FixedUpdate.
    /// </summary>
    private int frameToGo = 1;

    void Start() {
        if (explosionFX != null) {
            GameObject fx = (GameObject)Instantiate(explosionFX, transform.position, Quaternion.identity);
            // White means "keep the prefab colours", so tinting is skipped; MineCtrl.Blast passes
            // white on purpose.
            if (color != Color.white)
                GameUtils.ColorizeParticles(fx, color, true);
        }
        if (color != Color.white)
            GameUtils.ColorizeSprite(shockWaveGO, new Color(color.r, color.g, color.b, 0.27058825f), true, "Colorizable");

        // The shock wave snaps to 0.6 scale almost at once. It then grows to full size over 1 s
        // and fades to alpha 0 from 0.1 s on. It also spins 180 degrees over 3 s.
        iTween.ScaleTo(shockWaveGO, Vector3.one * 0.6f, 0.01f);
        iTween.FadeTo(shockWaveGO, iTween.Hash("time", 0.8f, "delay", 0.1f, "alpha", 0f));
        iTween.ScaleTo(shockWaveGO, iTween.Hash("time", 1f, "delay", 0.01f, "x", 1f, "y", 1f, "easetype", iTween.EaseType.easeInOutSine));
        iTween.RotateAdd(shockWaveGO, iTween.Hash("time", 3f, "z", 180f));

        if (Registry.gameCameraCtrl != null) {
            Registry.gameCameraCtrl.ExplosionEmphasys();
        }

        gameObject.PlaySound("explosion/DamageExplosion", loop: false, oldie: true);
        GameUtils.AddExplosiveForce2D(gameObject.transform.position, 2.5f, 100);

        GetComponent<Collider2D>().enabled = true;
    }

    void FixedUpdate() {
        // Post-decrement: the first call checks 1 <= 0 (false) and leaves 0; the second call
        // checks 0 <= 0 and disables the collider. So hits are only taken until the second physics
        // step.
        if (frameToGo-- <= 0) {
            GetComponent<Collider2D>().enabled = false;
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        // Only solid colliders are hit; trigger colliders on other objects are ignored.
        if (!other.isTrigger) {
            if (other.gameObject.tag == "Asteroid") {
                // Asteroids and aliens only take Life damage, from Life or Both; Energy and None
                // do nothing to them.
                switch (type) {
                    case DamageType.Life:
                    case DamageType.Both:
                        if (owner != null) {
                            other.gameObject.GetComponent<AsteroidCtrl>().lastHitBy = owner.playerIntNum;
                        } else {
                            other.gameObject.GetComponent<AsteroidCtrl>().lastHitBy = -3;
                        }
                        other.gameObject.GetComponent<AsteroidCtrl>().Damage(damage);
                        break;
                }
            } else if (other.gameObject.tag == "Ship") {
                switch (type) {
                    // Energy only drains energy and leaves lastHitBy unchanged.
                    case DamageType.Energy:
                        other.gameObject.GetComponent<PlayerInputCtrl>().DamageEnergy(damage);
                        break;
                    case DamageType.Life:
                        if (owner != null) {
                            other.gameObject.GetComponent<PlayerInputCtrl>().lastHitBy = owner.playerIntNum;
                        } else {
                            other.gameObject.GetComponent<PlayerInputCtrl>().lastHitBy = -3;
                        }
                        other.gameObject.GetComponent<PlayerInputCtrl>().Damage(damage, false, false);
                        break;
                    // Both drains energy first, then records the hitter and applies life damage of
                    // the same amount.
                    case DamageType.Both:
                        other.gameObject.GetComponent<PlayerInputCtrl>().DamageEnergy(damage);
                        if (owner != null) {
                            other.gameObject.GetComponent<PlayerInputCtrl>().lastHitBy = owner.playerIntNum;
                        } else {
                            other.gameObject.GetComponent<PlayerInputCtrl>().lastHitBy = -3;
                        }
                        other.gameObject.GetComponent<PlayerInputCtrl>().Damage(damage, false, false);
                        break;
                }
            } else if (other.gameObject.tag == "Alien") {
                switch (type) {
                    case DamageType.Life:
                    case DamageType.Both:
                        if (owner != null) {
                            other.gameObject.GetComponent<DamageableObj>().lastHitBy = owner.playerIntNum;
                        } else {
                            other.gameObject.GetComponent<DamageableObj>().lastHitBy = -3;
                        }
                        other.gameObject.GetComponent<DamageableObj>().Damage(damage);
                        break;
                }
            }
        }
    }
}
