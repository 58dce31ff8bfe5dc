/*
 * Names the head motion and load controllers with fixed numeric codes.
 */
namespace ScratchOperatingSoftware
{
	public enum Controllers
	{
        HeadXMotion = 0x0010,
        LoadGenerator = 0x0011,        
    }
}
