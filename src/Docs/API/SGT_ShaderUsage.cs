/// <summary>
/// A component can be designed to use a feature, but that feature be disabled. This enum is used to register a component's intention to use a specific feature, so users can be shown why it may not be working.
/// </summary>
public enum SGT_ShaderUsage
{
	NeverEnabled,
	SometimesEnabled,
	AlwaysEnabled
}
