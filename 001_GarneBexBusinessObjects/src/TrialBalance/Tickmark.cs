/*
 * Plain data holder pairing a tickmark key and description with raw image bytes.
 */
namespace GarneBex.BusinessObjects.TrialBalance
{
    public class Tickmark 
	{

        public int TickmarkKey { get; set; }

        public string Description { get; set; }

        public byte[] TickmarkImage { get; set; }

	}
}
