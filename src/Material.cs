/*
 * Loads a material's strengths and elastic modulus from the material databases by key, and lists
 * material keys with run names for a group. Lookups query the project database first and then the
 * user database with the same filter and concatenate the results. Project entries therefore come
 * first wherever only the first match or the first key is used. The constructor copies values from
 * the first match and scales them by 0.001, while the static list drops duplicate keys, orders by
 * run name and falls back to a fixed list when nothing is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ASDataObjects.AstorBase;
using ASRepository;

namespace JointDesignUtils
{
    /// <summary>
    /// Summary description for Material.
    /// </summary>
    public class Material
    {
        /// <summary>
        /// Stored after the 0.001 scaling in the constructor, so Fu, Fy and E return the scaled
        /// values.
        /// </summary>
        private double m_dfTensileStrength;
        private double m_dfYieldingStress;
        private double m_dfElasticityModulus;

        private string m_sMaterialName;
        private string m_sMaterialRunName;

        public Material(string sMaterialName)
        {
            m_sMaterialName = sMaterialName;
            // Run name defaults to the key and values to zero, so an unknown key still builds an
            // object with zero strengths and its key as run name.
            m_sMaterialRunName = sMaterialName;
            m_dfTensileStrength = 0.0;
            m_dfYieldingStress = 0.0;
            m_dfElasticityModulus = 0.0;

            List<ASDataObjects.AstorBase.Material> materials = GetASMaterials(
                new ASRepository.Criteria.SelByPropValue<ASDataObjects.AstorBase.Material, string>("Key", sMaterialName) );

            // Only the first match is used, and a null Fu, Fy or E becomes 0 through
            // GetValueOrDefault.
            if (materials.Count > 0)
            {
                m_sMaterialRunName  = materials[0].RunName;
                m_dfTensileStrength = materials[0].Fu.GetValueOrDefault();
                m_dfYieldingStress  = materials[0].Fy.GetValueOrDefault();
                m_dfElasticityModulus = materials[0].E.GetValueOrDefault();
            }

            // Scaling is applied whether or not a match was found, so zero defaults stay zero; for
            // example a stored Fy of 235000 becomes 235.
            m_dfTensileStrength   *= 0.001;
            m_dfYieldingStress    *= 0.001;
            m_dfElasticityModulus *= 0.001;
        }

        static List<ASDataObjects.AstorBase.Material> GetMaterialsFrom(eDatabase db, ICriteria<ASDataObjects.AstorBase.Material> filter)
        {
            List<ASDataObjects.AstorBase.Material> materials = new List<ASDataObjects.AstorBase.Material>();

            // The results are copied into a list by ToList inside the using block, so the list
            // stays usable after the repository is disposed.
            using (var repository = RepositoryFactory.GetRepository<ASDataObjects.AstorBase.Material>(db, -1))
            {
                materials = repository.Select(filter).ToList();
            }

            return materials;
        }

        static List<ASDataObjects.AstorBase.Material> GetASMaterials(ICriteria<ASDataObjects.AstorBase.Material> filter)
        {
            List<ASDataObjects.AstorBase.Material> materials_project = GetMaterialsFrom(eDatabase.ePROJECT, filter);
            List<ASDataObjects.AstorBase.Material> materials_user    = GetMaterialsFrom(eDatabase.eUSER,    filter);

            // User results go after project results, which sets the precedence used by callers
            // that take the first entry.
            materials_project.AddRange(materials_user);

            return materials_project;
        }

        /// <summary>
        /// getMatrialNameList
        /// </summary>
        /// <param name="materialGroup">Material group</param>
        public static Dictionary<string, string> getMatrialNameList(int materialGroup)
        {
            List<ASDataObjects.AstorBase.Material> materials = GetASMaterials(
                new ASRepository.Criteria.SelByPropValue<ASDataObjects.AstorBase.Material, Int32>("Group", materialGroup));

            Dictionary<string, string> materialDictionary = new Dictionary<string, string>();
            
            foreach (ASDataObjects.AstorBase.Material material in materials)
            {
                // The first entry per key wins, so a key present in both databases keeps its
                // project run name.
                if (!materialDictionary.ContainsKey(material.Key))
                {
                    materialDictionary.Add(material.Key, material.RunName);
                }
            }

            // sort alphabetically
            materialDictionary = materialDictionary
                .OrderBy(x => x.Value)
                .ToDictionary(x => x.Key, x => x.Value);

            // When the group yields no materials, nine fixed names are added after sorting, each
            // used as both key and run name.
            if(materialDictionary.Count ==0)
            {
                materialDictionary.Add("C12/15", "C12/15");
                materialDictionary.Add("C12/20", "C12/20");
                materialDictionary.Add("C20/25", "C20/25");
                materialDictionary.Add("C25/30", "C25/30");
                materialDictionary.Add("C30/37", "C30/37");
                materialDictionary.Add("C35/45", "C35/45");
                materialDictionary.Add("C40/50", "C40/50");
                materialDictionary.Add("C45/55", "C45/55");
                materialDictionary.Add("C50/60", "C50/60");
            }
            return materialDictionary;
        }

        /// <summary>
        /// Fy - Creep Limit
        /// </summary>
        public double Fy
        {
            get
            {
                return m_dfYieldingStress;
            }
        }

        /// <summary>
        /// Fu - Tensile Strength
        /// </summary>
        public double Fu
        {
            get
            {
                return m_dfTensileStrength;
            }
        }

        /// <summary>
        /// E
        /// </summary>
        public double E
        {
            get
            {
                return m_dfElasticityModulus;
            }
        }

        /// <summary>
        /// MaterialName
        /// </summary>
        public string MaterialName
        {
            get
            {
                return m_sMaterialName;
            }
        }
        /// <summary>
        /// MaterialRunName
        /// </summary>
        public string MaterialRunName
        {
            get
            {
                return m_sMaterialRunName;
            }
        }
    }
}
