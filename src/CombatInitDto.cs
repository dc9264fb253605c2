/// <summary>
/// Combat start data for both players, plus a Self flag that CombatManager.Reset sets after
/// parsing.
/// </summary>
public class CombatInitDto
{
	public PlayerDto AttackerDto{ get; set; }
	public PlayerDto DefenderDto{ get; set; }
	public bool Self { get; set ;}
}
