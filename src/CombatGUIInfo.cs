/*
 * Holds public references to the combat screen's health bars, panels, panel managers and text
 * fields, with no methods of its own.
 */
using UnityEngine;

public class CombatGUIInfo : MonoBehaviour 
{
	
	public UIProgressBar playerHealthProgressBar;
	public UIProgressBar enemyHealthProgressBar;
	
	public UIPanel enemyHealthPanel;
	public UIPanel playerHealthPanel;
	public UIPanel skiffButtonLeft;
	public UIPanel skiffButtonRight;
	
	public UIPanelManager CombatPanelManager;
	
	public UIPanel endOfCombatPanel;
	public SpriteText WinLossText;
	public SpriteText InfoText;
	public SpriteText EnemyNameText;
	public SpriteText ReadyText;
	public SpriteText StreakText;
	public SpriteText SpeedBoost;
	public SpriteText StreakNumberText;
	public SpriteText TimeBonusNumber;
	public SpriteText EnemyNameBarText;

	public SpriteText multiplier;

	public UIPanelManager AttackPanel;
	public UIPanelManager messageManager;
}
