/*
 * Plain settable properties that describe a bolt set (name, type, grade, assembly, diameter,
 * count, hole diameter and area), with no validation.
 */
namespace JointDesignUtils
{
  public class BoltInfo
    {
        public string Name { get; set; }
        public string BoltType { get; set; }
        public double Diameter { get; set; }
        public int Number { get; set; }
        public string Grade { get; set; }
        public string Assembly { get; set; }
        public double HoleDiameter { get; set; }
        public double Area { get; set; }
    }
}
