namespace AssemblyCSharp
{
	// What a missile is: model, damage, speed, hit effect and sounds.
	public class PropAttack
	{
		public string clipname;
		public string hit_effect;
		public string bang;
		public int speed;
		public int damage;
		public bool isMagic;
		public bool setPoison;
		public bool doStun;

		public PropAttack(string clipname, string hitEffect, string shootSound, string hitSound)
		{
			this.clipname = clipname;
			hit_effect = hitEffect;
			bang = hitSound;
		}
	}
}
