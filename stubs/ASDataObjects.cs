// Stand-in for the host application's data objects (ASDataObjects.AstorBase): the material record
// of its material database, with values as the database stores them (stresses in kN/m², so
// 235000 for 235 N/mm²).
namespace ASDataObjects.AstorBase
{
    /// <summary>
    /// One material record: key, displayed run name, group, and strengths and modulus (null when
    /// not given).
    /// </summary>
    public class Material
    {
        public string Key { get; set; }
        public string RunName { get; set; }
        public int Group { get; set; }
        public double? Fu { get; set; }
        public double? Fy { get; set; }
        public double? E { get; set; }
    }
}
