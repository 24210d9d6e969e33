/// <summary>
/// A panel that pops in with a bounce: overshoot, undershoot, then settle.
/// </summary>
public class PanelBounced : PanelAnimations
{
	protected override void Awake()
	{
		stretchAndSquash = true;
		base.Awake();
	}
}
