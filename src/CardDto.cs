/// <summary>
/// Card record holding two SmartInt values; Clone builds a new instance carrying the same s and i.
/// </summary>
public class CardDto
{
	public SmartInt s{get; set;}//卡牌id
	public SmartInt i{get; set;}//卡牌唯一 id
	public CardDto Clone ()
	{
		return new CardDto (){
			s = this.s,
			i = this.i,
		};
	}
}
