public class BackgroundEvent : StageEvent
{
	public float speed = 1.0f;
}
