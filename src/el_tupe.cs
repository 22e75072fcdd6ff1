/// <summary>
/// Lists five element categories: body, wheel and three weapon variants.
/// </summary>
public enum el_tupe {body,wheel,liteweapon,medweapon,specweapon}
