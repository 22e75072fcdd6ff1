/*
 * Fills a localise component with three parallel caption arrays of 28 entries and three lists of
 * block names. A caption's index is the id that getmytext and Window use, and a block name's index
 * is the block's menu_image.my_id.
 */
using UnityEngine;

/// <summary>
/// The localise arrays of scene 1: captions by id (19 and 20 are written by localise itself) and
/// the blocks' names by menu_image.my_id.
/// </summary>
static class Texts
{
	/// <summary>
	/// For example, index 26 "Zoom" is the recenter caption and index 12 "Close" is the title of
	/// many windows.
	/// </summary>
	static readonly string[] english = { "Play", "Build", "Erase mode", "Share", "Menu", "Save", "Load", "Shared designs", "Site", "VK",
		"Rules", "Quit", "Close", "Yes", "No", "Shop", "Not enough gold", "Buy this block?", "Thank you!", "", "", "Tips", "Notes",
		"Rate the game?", "Build mode", "Erase", "Zoom", "Back" };
	static readonly string[] russian = { "Играть", "Создать", "Удаление", "Поделиться", "Меню", "Сохранить", "Загрузить", "Механизмы игроков", "Сайт", "ВК",
		"Правила", "Выход", "Закрыть", "Да", "Нет", "Магазин", "Не хватает золота", "Купить этот блок?", "Спасибо!", "", "", "Подсказки", "Ноты",
		"Оценить игру?", "Строительство", "Убрать", "Приблизить", "Назад" };
	static readonly string[] chinese = { "开始", "创建", "清除模式", "分享", "菜单", "保存", "加载", "玩家作品", "网站", "VK",
		"规则", "退出", "关闭", "是", "否", "商店", "金币不足", "购买此模块？", "谢谢！", "", "", "提示", "音符",
		"评价游戏？", "建造模式", "清除", "缩放", "返回" };

	public static void Fill(localise l)
	{
		l.need_rus = true;
		// Each localise receives copies, so writing entries 19 and 20 never changes these static
		// arrays.
		l.English = (string[])english.Clone();
		l.Russian = (string[])russian.Clone();
		l.Chinese = (string[])chinese.Clone();
		// The order matches the prefab ids 0 to 6: wood, metal, piston, note, marble, cannon,
		// gear.
		l.English_units = new[] { "Wood block", "Metal block", "Piston", "Note", "Marble", "Cannon", "Gear" };
		l.Russian_units = new[] { "Деревянный блок", "Металлический блок", "Поршень", "Нота", "Шарик", "Пушка", "Шестерня" };
		l.Chinese_units = new[] { "木块", "金属块", "活塞", "音符", "弹珠", "大炮", "齿轮" };
	}
}
