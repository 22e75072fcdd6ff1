/*
 * Holds string arrays per language and, at Start, points the shared language and units_names
 * fields at the English, Russian or Chinese set. Other scripts index into language by id. Entries
 * 19 and 20 of the chosen set are overwritten with multi-line help texts joined by the platform
 * newline. Russian is used only when need_rus is set and the system language is Russian. Chinese
 * is checked afterwards and is chosen for any of the three Chinese language values.
 */
using UnityEngine;

public class localise : MonoBehaviour
{
    public string[] language;
    public string[] units_names;

    public bool need_rus;
    public string[] Russian;
    public string[] Russian_units;
    public string[] English;
    public string[] English_units;
    public string[] Chinese;
    public string[] Chinese_units;

	// Use this for initialization
    void Start()
    {
        // English is filled whatever the language, as it is the fallback set; each array written
        // here needs at least 21 entries.
        English[19] = "In order for create a unit" + System.Environment.NewLine
        + "1. Select it from the list by clicking on it." + System.Environment.NewLine
        + "2. Click on the desired anchor, will preview the unit." + System.Environment.NewLine
        + "3. Click to create";

        English[20] = "To remove the block." + System.Environment.NewLine
         + "1. Go to erasing mode by pressing the Erasing button" + System.Environment.NewLine
         + "2. Click the unit you selected, unit painted in red color." + System.Environment.NewLine
         + "3. Click Erase";

        // language refers to the English array itself, so writes to English show through language.
        language = English;
        units_names = English_units;

        if (need_rus && Application.systemLanguage == SystemLanguage.Russian)
        {
            Russian[19] = "Для того чтобы создать блок." + System.Environment.NewLine
            + "1. Выберете его из списка нажав на него." + System.Environment.NewLine
            + "2. Нажмите на нужный вам якорь, появится силуэт блока." + System.Environment.NewLine
            + "3. Нажмите кнопку создать";

            Russian[20] = "Для того чтобы удалить блок." + System.Environment.NewLine
             + "1. Перейдите в режим удаления, нажав на кнопку Удаление" + System.Environment.NewLine
             + "2. Нажмите на нужный вам блок, блок окрасится в красный цвет." + System.Environment.NewLine
             + "3. Нажмите кнопку Убрать";

            language = Russian;
            units_names = Russian_units;
           
        }
        // Runs even after the Russian branch, but the system language cannot match both, so at
        // most one of the two branches replaces English.
        if (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional || Application.systemLanguage == SystemLanguage.Chinese)
        {
            Chinese[19] = "为了创建一个单元." + System.Environment.NewLine
                + "1.在列表中点击选择." + System.Environment.NewLine
                + "2.点击需要的部分，可以预览该单元" + System.Environment.NewLine
                + "3.点击创建";

            Chinese[20] = "删除模块"  + System.Environment.NewLine
                + "1、按清除按钮，进入清除模式" + System.Environment.NewLine
                + "2、点击你选择的单位，它会变成红色" + System.Environment.NewLine
                + "3、点击清除";

            language = Chinese;
            units_names = Chinese_units;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
