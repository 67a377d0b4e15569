/*
 * Plays the particle system on this object each time it is enabled, in edit mode too. When none is
 * assigned, it looks one up on the same object.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleBuffer : MonoBehaviour {

    [SerializeField]
    private ParticleSystem self;
    [SerializeField]
    private float time;

    private void Awake() {
        if (self == null) {
            self = this.gameObject.GetComponent<ParticleSystem>();
        }
    }

    private void OnEnable() {
        if (self != null) {
            self.Play();
        }
    }

    private void OnDisable() {
        if (self != null) {
        }
    }
}
