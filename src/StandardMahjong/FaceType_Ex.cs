/*
 * Extension predicates on FaceType. IsGang matches the same three kong types as Face.IsGang, so
 * either check can be used.
 */
namespace MahjongAI.StandardMahjong;

internal static class FaceType_Ex
{
	public static bool IsGang(this FaceType faceType)
	{
		return faceType switch
		{
			FaceType.MingGang => true, 
			FaceType.AnGang => true, 
			FaceType.JiaGang => true, 
			_ => false, 
		};
	}

	public static bool IsChi(this FaceType faceType)
	{
		return faceType == FaceType.Chi;
	}

	public static bool IsPong(this FaceType faceType)
	{
		return faceType == FaceType.Pong;
	}
}
