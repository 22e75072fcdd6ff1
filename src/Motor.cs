/// <summary>
/// The type of constructor's keys array; nothing fills it.
/// </summary>
public class Motor {
}
