using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raises Unity's default spin cap so the wheel can keep accelerating.
        m_Rigidbody.maxAngularVelocity = 100;
    }

    void Update()
    {
        // Very simple accelerator implementation
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);

        // Pass angular velocity to the shader via a material property block - the shader will consume
        // it at opaque geometry + fog to generate proper motion vectors
        float angularVelocity = -m_Rigidbody.angularVelocity.x / 100f;

        // Angular velocity is scaled by 1/100 and clamped to ±0.25, so 10 rad/s about X gives
        // -0.1. From 25 rad/s upward the value saturates. Renderer.material works on this
        // renderer's own material instance.
        if (motionVectorRenderer) // Crappy security check to make sure we don't issue warnings all over the place if the object is destroyed
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(angularVelocity, -0.25f, 0.25f));
    }

    /// <summary>
    /// Property ID is looked up once rather than by string every frame.
    /// </summary>
    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
}
