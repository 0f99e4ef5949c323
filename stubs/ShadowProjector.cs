// Stand-in for a shadow projector asset: a component with nothing but enabled.
public class ShadowProjector : UnityEngine.Behaviour { }
