/// <summary>
/// The type of constructor's keys array; nothing fills it yet.
/// </summary>
public class Motor {
}
