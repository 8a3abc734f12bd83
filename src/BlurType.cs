/// <summary>
/// Three blur kinds numbered 0 to 2; KawaseBlur, being 0, is the default.
/// </summary>
public enum BlurType {
	KawaseBlur,
	DualBlur,
	RadialBlur,
}
