// Stand-in for Unity's Standard Assets, not the Standard Assets: the two parts the game uses.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>Holds the effect's amounts; drawing it is the renderer's.</summary>
    public class VignetteAndChromaticAberration : MonoBehaviour
    {
        public float intensity, chromaticAberration;
    }
}

namespace UnityStandardAssets.Characters.FirstPerson
{
    /// <summary>
    /// While enabled, moves its object by the Horizontal and Vertical axes along its facing (faster
    /// with LeftShift), turns it by Mouse X and tilts its child camera by Mouse Y.
    /// </summary>
    public class RigidbodyFirstPersonController : MonoBehaviour
    {
        public float forwardSpeed = 4, runMultiplier = 2, mouseSensitivity = 2;

        /// <summary>True while a short ray down from the object's centre hits a collider below it.</summary>
        public bool Grounded =>
            Physics.Raycast(transform.position, -Vector3.up, out _, GetComponent<Collider>().size.y * transform.localScale.y / 2 + 0.1f);

        void Update()
        {
            float speed = forwardSpeed * (Input.GetKey(KeyCode.LeftShift) ? runMultiplier : 1) * Time.deltaTime;
            transform.position += transform.rotation * new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")) * speed;
            transform.rotation = Quaternion.AngleAxis(Input.GetAxis("Mouse X") * mouseSensitivity, Vector3.up) * transform.rotation;
            Transform view = GetComponentInChildren<Camera>().transform;
            view.localRotation = view.localRotation * Quaternion.AngleAxis(-Input.GetAxis("Mouse Y") * mouseSensitivity, Vector3.right);
        }
    }
}
