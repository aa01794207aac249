namespace LFTTestExportTool
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Serialization;

    /// <summary>
    /// Provides methods to export NUnit tests to an XML file.
    /// </summary>
    internal static class NUnitTestExporter
    {
        /// <summary>
        /// The value of the TestCaseSource name value for tests managed in ALM Lab Management.
        /// </summary>
        private const string AlmSourceName = "ALM";

        /// <summary>
        /// Exports the test method signatures to XML.
        /// </summary>
        /// <param name="filePath">The path to the test assembly.</param>
        /// <param name="xmlFileToGenerate">The name of the XML file to generate.</param>
        /// <returns>A value indicating if the XML was generated or not.</returns>
        public static bool Export(string filePath, string xmlFileToGenerate)
        {
            try
            {
                // LoadFrom loads the assembly into this process, so its dependencies must be
                // resolvable from its folder or the tool's probing paths, or GetTypes fails for
                // the types that need them.
                Assembly assembly = Assembly.LoadFrom(filePath);
                // Types that fail to load are dropped rather than aborting the export, so a partly
                // loadable library still yields the tests it can.
                List<Type> types = GetLoadableTypes(assembly).ToList();

                // An assembly with no loadable types produces no file at all.
                if (!types.Any())
                {
                    return false;
                }
                else
                {
                    var testDoc = new Projects
                     {
                         Project = new Project
                         {
                             Tests = new List<Test>(),
                             OutputFile = Path.GetFileName(filePath),
                             TestingFramework = "NUnit"
                         } 
                     };

                    // Every type is scanned, not just public classes; a type with no Test or
                    // TestCaseSource methods simply contributes nothing.
                    foreach (Type testClass in types)
                    {
                        IList<Test> tests = GetTestsFromClass(testClass);
                        testDoc.Project.Tests.AddRange(tests);
                    }

                    // zero tests means no XML is written and any existing file is left untouched.
                    if (testDoc.Project.Tests.Count == 0)
                    {
                        return false;
                    }

                    var serializer = new XmlSerializer(typeof(Projects));
                    // StreamWriter truncates an existing file, so a previous export is replaced
                    // only after tests were found.
                    using (var writer = new StreamWriter(Path.GetFullPath(xmlFileToGenerate)))
                    {   
                        serializer.Serialize(writer, testDoc);
                        writer.Flush();
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, including a missing property in the reflective attribute lookups,
                // is reported only as a false result.
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Returns a list of tests from a given class.
        /// </summary>
        /// <param name="testClass">The test class.</param>
        /// <returns>A list of test methods for the test class.</returns>
        private static IList<Test> GetTestsFromClass(Type testClass)
        {
            List<Test> testMethodsInfo = new List<Test>();
            string testClassName = testClass.FullName;

            // GetMethods returns public instance and static methods, including inherited ones, so
            // a base class's tests are listed under each derived class too.
            MethodInfo[] testInfo = testClass.GetMethods();

            foreach (var method in testInfo)
            {
                IList<Attribute> allAttributes = method.GetCustomAttributes().ToList();
                
                // Attributes are matched by type name through TypeId rather than by type, so the
                // tool does not reference a specific NUnit assembly. GetPropValue throws if an
                // attribute type lacks TypeId or its TypeId lacks Name.
                Attribute attTest = allAttributes.FirstOrDefault(a => GetPropValue(GetPropValue(a, "TypeId"), "Name").Equals("TestAttribute"));
                Attribute attTestSource = allAttributes.FirstOrDefault(a => GetPropValue(GetPropValue(a, "TypeId"), "Name").Equals("TestCaseSourceAttribute"));
                // A method carrying either attribute is exported once, even if it carries both.
                if (attTest != null || attTestSource != null)
                {
                    var methodInstance = new Test { TestMethod = method.Name, FullyQualifiedClassName = testClassName };
                    GetInputParameters(method, methodInstance, allAttributes);
                    GetOutputParameters(method, methodInstance, allAttributes);

                    testMethodsInfo.Add(methodInstance);
                }
            }

            return testMethodsInfo;
        }

        /// <summary>
        /// Get the input parameters names for method tests.
        /// </summary>
        /// <param name="method">The MethodInfo instance</param>
        /// <param name="methodData">The <see cref="Test"/> instance where the input parameter information will be set.</param>
        /// <param name="allAttributes">All the attributes of the test method.</param>
        private static void GetInputParameters(MethodInfo method, Test methodData, IEnumerable<Attribute> allAttributes)
        {
            // Only the first TestCaseSource attribute is considered; further sources on the same
            // method are ignored.
            Attribute attTestSource = allAttributes.FirstOrDefault(a => GetPropValue(GetPropValue(a, "TypeId"), "Name").Equals("TestCaseSourceAttribute"));
            if (attTestSource != null)
            {
                // Equals on the constant compares against the boxed value, so a null or non-string
                // SourceName is treated as not ALM.
                object sourceName = attTestSource.GetType().GetProperty("SourceName").GetValue(attTestSource, null);

                // input parameters are only collected for tests whose source is ALM
                if (!AlmSourceName.Equals(sourceName))
                {
                    return;
                }

                // Only names are exported; parameter types and order beyond declaration order are
                // not kept.
                IEnumerable<string> parameterList = method.GetParameters().Select(p => p.Name);

                // InputParameters stays null for non-ALM tests, which omits the element from the
                // XML instead of writing an empty one.
                methodData.InputParameters = new List<Parameter>();
                foreach (string parameter in parameterList)
                {
                    var inputParameter = new Parameter { Name = parameter };
                    methodData.InputParameters.Add(inputParameter);                    
                }
            }
        }

        /// <summary>
        /// Get the output parameters names for method tests.
        /// </summary>
        /// <param name="method">The current <see cref="MethodInfo"/> instance.</param>
        /// <param name="methodData">The <see cref="Test"/> instance where to store the parameter name.</param>
        /// <param name="allAttributes">All the attributes for the current method.</param>
        private static void GetOutputParameters(MethodInfo method, Test methodData, IEnumerable<Attribute> allAttributes)
        {
            // Unlike the NUnit attributes, this matches a type whose name is exactly
            // OutputParameters, without the Attribute suffix.
            Attribute attOutput = allAttributes.FirstOrDefault(a => GetPropValue(GetPropValue(a, "TypeId"), "Name").Equals("OutputParameters"));
            if (attOutput != null)
            {
                // NonPublic is included so the names can be read even when the attribute keeps
                // them in a non-public property.
                var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
                var namesProperty = attOutput.GetType().GetProperty("Names", flags);
                if (namesProperty != null)
                {
                    // A null Names value makes the foreach throw, which the caller turns into a
                    // failed export.
                    var names = (System.Collections.IEnumerable)namesProperty.GetValue(attOutput);
                    methodData.OutputParameters = new List<Parameter>();

                    foreach (var item in names)
                    {
                        // Each item must be a string or null; any other element type throws an
                        // InvalidCastException.
                        var outputParameterName = new Parameter { Name = (string)item };
                        methodData.OutputParameters.Add(outputParameterName);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a list of all the types.
        /// </summary>
        /// <param name="assembly">The assembly instance.</param>
        /// <returns>A list of the loadable types.</returns>
        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }

            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Types entries that failed to load are null and are filtered out.
                return e.Types.Where(t => t != null);
            }
        }

        /// <summary>
        /// Gets the value of a property.
        /// </summary>
        /// <param name="src">The source object.</param>
        /// <param name="propName">The value of the property.</param>
        /// <returns>The value of the property.</returns>
        private static object GetPropValue(object src, string propName)
        {
            return src.GetType().GetProperty(propName).GetValue(src, null);
        }
    }
}
