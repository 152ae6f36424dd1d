Shader "Example/Wheel Motion"
{
    // Blank placeholder: the stand-in engine draws nothing, and Shader.Find looks up this name.
    Properties { _MotionAmount ("Motion Amount", Range(-0.25, 0.25)) = 0 }
}
