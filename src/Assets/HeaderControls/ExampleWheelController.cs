using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    private Rigidbody m_Rigidbody;

    // Example of how to modify shader parameters per instance from a script.
    public Renderer motionVectorRenderer;  
    /// <summary>
    /// The property ID is cached once, so no string lookup happens each frame.
    /// </summary>
    private static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Rigidbody.maxAngularVelocity = 100;
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKey(KeyCode.UpArrow)){
            m_Rigidbody.AddRelativeTorque(-1 * acceleration, 0, 0, ForceMode.VelocityChange);
        }else if (Input.GetKey(KeyCode.DownArrow)){
            m_Rigidbody.AddRelativeTorque(1 * acceleration, 0, 0, ForceMode.VelocityChange);
        }

        // Example: a spin of 25 rad/s gives -0.25, the clamp limit. Faster spins saturate the
        // blur.
        float speed = -m_Rigidbody.angularVelocity.x / 100.0f;
        // Change the shader parameter driving the blur effect
        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(speed, -0.25f, 0.25f));
    }
}
