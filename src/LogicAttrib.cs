/// <summary>
/// 通关
/// </summary>

public enum LineState {
	down,//正常落下
	miss,//miss
	end,//完结
}
public enum trackName
{
	L_G,//左高
	L_Z,//左中
	L_D,//左低
	R_G,//右高
	R_Z,//右中
	R_D,//右低
	/// <summary>
	/// L_A and R_B take values 6 and 7, after the six tracks.
	/// </summary>
	L_A,
	R_B
}
