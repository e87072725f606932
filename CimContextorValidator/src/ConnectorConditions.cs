/*
 * Checks one UML connector against a set of association and dependency rules, one public method
 * per rule, each returning true when the connector passes or the rule does not apply. Association
 * rules first filter with IsAssocKind and dependency rules with the Dependency type, so every
 * method can be called on every connector. Most rules ask the shared ModelValidator for the
 * connector's nature, its OwningWg owner or the allowed lists for that nature. A failing check
 * writes message and resultCode on the instance; a passing check leaves them as they were, so a
 * caller must read them right after a false result.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using CimToolsUtilities.SQLLoader;
using CimToolsUtilities.Log;
using CimContextor.Validator.Common;
using CimContextor.Validator.Error;
using static CimContextor.Validator.ModelValidator;
using System.Linq;
using System;

namespace CimContextor.Validator {
    public class ConnectorConditions {

        /// <summary>
        /// Set only by a failing check, together with message; after a true result it still holds
        /// the last failure, if any.
        /// </summary>
        public ResultCode resultCode { get; set; }
        public string message { get; set; }
        Logger _logger = new Logger();
        MemoryRepository memRepo;
        ModelValidator modelValidator;
        private const string DEPENDENCY = "Dependency";

        /// <summary>
        /// Package name given to IsInOrUnderPackage by the AS010 check: when both ends sit in or
        /// under it, WG10-owned IEC61850 associations may keep non-private ends.
        /// </summary>
        public const string VALID_PUBLIC_ASSOC = "SCL";

        public ConnectorConditions(MemoryRepository memRepo, ModelValidator modelValidator) {
            this.memRepo = memRepo;
            this.modelValidator = modelValidator;
        }

        /// <summary>
        /// Exact, case-sensitive match on the type, so aggregations are checked by every
        /// association rule too.
        /// </summary>
        public static bool IsAssocKind(MemConnector conn) {
            return conn.Type.Equals("Association") || conn.Type.Equals("Aggregation");
        }

        // valid direction of associations
        public bool AssociationWithUnspecifiedDirection(MemConnector conn, MemElement client, MemElement supplier) {
            // Non-associations pass; only three shapes pass below, and every other combination,
            // including any nature other than CIM or IEC61850, falls through to AS001.
            if (!IsAssocKind(conn)) return true;
            if ((modelValidator.GetAssocNature(conn) == Nature.CIM) && conn.Direction == UmlConnectorDirection.UNSPECIFIED)  // connector CIM without direction
                return true;
            // Because this needs an explicit direction, an IEC61850 association with unspecified
            // direction always has this false and passes below whatever its end visibility.
            bool publicEndExists = conn.Direction != UmlConnectorDirection.UNSPECIFIED &&
                modelValidator.IsAtLeastOneConnectorEndPublic(conn);                           // with direction and at least one public end

            // IEC61850 passes when it is not bi-directional and has no public end with a
            // direction; for example a directed association with a public end fails, as does any
            // bi-directional one.
            if (modelValidator.GetAssocNature(conn) == Nature.IEC61850  &&
                conn.Direction != UmlConnectorDirection.BI_DIRECTIONAL &&                          // IEC61850 with unspecified direction    
                !publicEndExists) return true;

            message = "Connector (" + client.Name + "/" + supplier.Name + ") with invalid explicit direction.";
            resultCode = new ResultCode("AS001", message, Severity.HIGH);
            return false;
        }

        public bool AssociationHasNoName(MemConnector conn, MemElement client, MemElement supplier) {
            const string code = "AS003";
            if (!IsAssocKind(conn)) return true;
            // Null and empty names both pass; any non-empty name, even whitespace, fails.
            if (conn.Name != null && conn.Name.Length > 0) {
                message = "Connector (" + client.Name + "/" + supplier.Name + ") has a name which is forbidden.";
                resultCode = new ResultCode(code, message, Severity.HIGH);
                return false;
            }
            return true;
        }

        public bool AssociationsWithAllowedStereotypes(MemConnector conn, MemElement client, MemElement supplier) {
            const string code = "AS004";
            if (!IsAssocKind(conn)) return true;
            Nature assocNat = modelValidator.GetAssocNature(conn);

            List<string> stereoList = modelValidator.GetAllowedAssociationStereotypes(assocNat);

            // Splitting an empty string yields one empty entry, which the Length check in the loop
            // skips, so a connector without stereotypes passes; entries are compared exactly as
            // split, without trimming.
            var stereoArr = conn.StereotypeEx.Split(',');          // in case of multiple stereotypes
            if (stereoArr == null || stereoArr.Length == 0) return true;  // no stereotype

            foreach (var st in stereoArr) {
                // The first stereotype missing from the list ends the check, so only one failure
                // is reported per connector.
                if (st.Length > 0 && !stereoList.Contains(st)) {
                    message = "Connector (" + client.Name + "/" + supplier.Name + ") with unallowed stereotypes.";
                    resultCode = new ResultCode(code, message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        public bool AssociationEndsWithAllowedStereotypes(MemConnector conn, MemElement client, MemElement supplier) {
            const string code = "AS005";
            if (!IsAssocKind(conn)) return true;
            Nature assocNat = modelValidator.GetAssocNature(conn);

            List<string> stereoList = modelValidator.GetAllowedConnectorEndStereotypes(assocNat);

            // The client end is checked first; a bad supplier stereotype is reported only when the
            // client end passes. Null or empty end stereotypes pass.
            if (conn.ClientEnd.Stereotype != null && conn.ClientEnd.Stereotype.Length > 0) {
                if (!stereoList.Contains(conn.ClientEnd.Stereotype)) {
                    message = "Connector's client end " + client.Name + " has unallowed stereotype '" + conn.ClientEnd.Stereotype + "'.";
                    resultCode = new ResultCode(code, message, Severity.HIGH);
                    return false;
                }
            }
            if (conn.SupplierEnd.Stereotype != null && conn.SupplierEnd.Stereotype.Length > 0) {
                if (!stereoList.Contains(conn.SupplierEnd.Stereotype)) {
                    message = "Connector's supplier end " + supplier.Name + " has unallowed stereotype '" + conn.SupplierEnd.Stereotype + "'.";
                    resultCode = new ResultCode(code, message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        public bool InformativeAssociationsWithInformativeStereotype(MemConnector conn, MemElement client, MemElement supplier) {
            if (!IsAssocKind(conn)) return true;
            // Contains is a substring test on the whole stereotype string; a null connector
            // stereotype skips the check and passes.
            if (conn.StereotypeEx != null && !conn.StereotypeEx.Contains(UmlStereotype.INFORMATIVE)) {
                // Fails when the connector lacks the informative stereotype but either end carries
                // it as an exact match.
                if ((conn.ClientEnd.Stereotype != null && conn.ClientEnd.Stereotype.Equals(UmlStereotype.INFORMATIVE)) ||
                    (conn.SupplierEnd.Stereotype != null && conn.SupplierEnd.Stereotype.Equals(UmlStereotype.INFORMATIVE))) {
                    message = "Connector (" + client.Name + "/" + supplier.Name + ") is missing 'informative' stereotype.";
                    resultCode = new ResultCode("AS006", message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        public bool AssociationsWithAllowedTagNames(MemConnector conn, MemElement client, MemElement supplier) {
            const string code = "AS007";
            if (!IsAssocKind(conn)) return true;
            Nature assocNat = modelValidator.GetAssocNature(conn);

            List<string> tagList = modelValidator.GetPredefinedConnectorTagNames(assocNat);

            // A connector without tagged values passes; the first tag name outside the predefined
            // list for its nature fails.
            foreach (MemConnectorTag memTag in conn.TaggedValues) {
                if (!tagList.Contains(memTag.Name)) {
                    message = "Connector (" + client.Name + "/" + supplier.Name + ") with invalid tag names.";
                    resultCode = new ResultCode(code, message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        public bool AssociationsWithMultiplicity(MemConnector conn, MemElement client, MemElement supplier) {
            const string code = "AS008";
            if (!IsAssocKind(conn)) return true;
            // An end fails only when it has a non-empty role and UNDEFINED cardinality; an end
            // without a role passes whatever its cardinality.
            bool clientMultError = conn.ClientEnd.Role != null && conn.ClientEnd.Role.Length > 0 &&
                conn.ClientEnd.Cardinality == UmlCardinality.UNDEFINED;
            bool suppMultError = conn.SupplierEnd.Role != null && conn.SupplierEnd.Role.Length > 0 &&
                conn.SupplierEnd.Cardinality == UmlCardinality.UNDEFINED;
            if (clientMultError || suppMultError) {
                message = "Connector (" + client.Name + "/" + supplier.Name + ") without multiplicity.";
                resultCode = new ResultCode(code, message, Severity.HIGH);
                return false;
            }
            return true;
        }


        /// <summary>
        /// The indexer throws KeyNotFoundException if either package ID is missing from the owner
        /// dictionary.
        /// </summary>
        public bool AssociationsWithCorrectSource(MemConnector conn, MemElement client, MemElement supplier)
        {
            // Example: client in a package owned by A, supplier in one owned by B; the association
            // owner must then equal A, the client's owner, otherwise AS009 fails.
            const string code = "AS009";
            if (!IsAssocKind(conn)) return true;
            OwningWg clientWgOwnership = modelValidator.GetPackageOwnerDic()[client.ContainingPackage.PackageID];
            OwningWg supplierWgOwnership = modelValidator.GetPackageOwnerDic()[supplier.ContainingPackage.PackageID];
            // client and supplier in the same WG -> no violation can occur
            bool clientAndSupplierOwnedByTheSameWg = clientWgOwnership == supplierWgOwnership;
            OwningWg assocOwnership = modelValidator.DetermineAssociationOwner(conn);

            if (!clientAndSupplierOwnedByTheSameWg) {
                if (clientWgOwnership != assocOwnership) {
                    message = "Connector (" + client.Name + "/" + supplier.Name + ") with invalid source according IEC TC57.";
                    resultCode = new ResultCode(code, message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        public bool Iec61850AssociationsWithPrivateEnds(MemConnector conn, MemElement client, MemElement supplier) {
            const string code = "AS010";
            if (!IsAssocKind(conn)) return true;
            Nature assocNat = modelValidator.GetAssocNature(conn);
            // Only IEC61850 associations are checked here; other natures pass.
            if (assocNat != Nature.IEC61850) return true;

            if (modelValidator.DetermineAssociationOwner(conn) != OwningWg.WG10) {  // IEC61850 not owned by WG10 -> will do in other rule
                return true;
            }

            // True when at least one end is public, protected or any visibility other than
            // private.
            bool nonPrivateEndExists = conn.ClientEnd.Visibility != UmlVisibility.PRIVATE ||
                            conn.SupplierEnd.Visibility != UmlVisibility.PRIVATE;
            var clientPkg = client.ContainingPackage;
            var supplierPkg = supplier.ContainingPackage;

            // When both packages are in or under the named package, any end visibility passes;
            // otherwise both ends must be private.
            if (!modelValidator.IsInOrUnderPackage(clientPkg, VALID_PUBLIC_ASSOC) ||
                !modelValidator.IsInOrUnderPackage(supplierPkg, VALID_PUBLIC_ASSOC)) {
                if (nonPrivateEndExists) {  // one end is not private -> error
                    message = "Connector (" + client.Name + "/" + supplier.Name + ") has ends which are not private.";
                    resultCode = new ResultCode(code, message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        public bool Iec61850AssociationsWithIdenticalEndVisibility(MemConnector conn, MemElement client, MemElement supplier) {
            const string code = "AS011";
            if (!IsAssocKind(conn)) return true; // leave

            if (modelValidator.GetAssocNature(conn) != Nature.IEC61850) return true;

            OwningWg assocOwner = modelValidator.DetermineAssociationOwner(conn);
            UmlVisibility clientVis = conn.ClientEnd.Visibility;
            UmlVisibility supplierVis = conn.SupplierEnd.Visibility;
            bool identicalLevel = clientVis == supplierVis;

            // WG10 ownership with differing visibilities is the only case that goes on to the role
            // test below.
            if (assocOwner != OwningWg.WG10 || identicalLevel) {
                // global association or visibility level is the same -> return
                return true;
            }
            // An end without a role name is not navigable.
            bool clientRoleMissing = conn.ClientEnd.Role == null || !(conn.ClientEnd.Role.Length > 0);
            // An empty role counts as missing, the same as null.
            bool suppRoleMissing = conn.SupplierEnd.Role == null || !(conn.SupplierEnd.Role.Length > 0);
            // no navigable role -> return
            if ((clientRoleMissing && clientVis == UmlVisibility.PRIVATE &&
                supplierVis == UmlVisibility.PUBLIC) ||
                (suppRoleMissing && supplierVis == UmlVisibility.PRIVATE &&
                clientVis == UmlVisibility.PUBLIC)) {
                // private association from public to private -> return
                return true;
            }

            message = "Connector (" + client.Name + "/" + supplier.Name + ") with different end visibility.";
            resultCode = new ResultCode(code, message, Severity.HIGH);
            return false;
        }

        public bool AssociationEndsWithValidCharactersInName(MemConnector conn, MemElement client, MemElement supplier) {
            const string code = "AS012";
            if (!IsAssocKind(conn)) return true;
            // A null role is skipped, but an empty role is still matched against the pattern, so
            // its result depends on STRICT_REGEX; the client role is checked before the supplier
            // role.
            if (conn.ClientEnd.Role != null) {
                var match = STRICT_REGEX.Match(conn.ClientEnd.Role);
                if (!match.Success) {
                    message = "Connector (" + client.Name + "/" + supplier.Name + ") has invalid characters in the client's role name.";
                    resultCode = new ResultCode(code, message, Severity.HIGH);
                    return false;
                }
            }
            if (conn.SupplierEnd.Role != null) {
                var match = STRICT_REGEX.Match(conn.SupplierEnd.Role);
                if (!match.Success) {
                    message = "Connector (" + client.Name + "/" + supplier.Name + ") has invalid characters in the supplier's role name.";
                    resultCode = new ResultCode(code, message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        public bool CimAssociationEndsNameStartsWithUpperCase(MemConnector conn, MemElement client, MemElement supplier) {
            const string code = "AS013";
            if (!IsAssocKind(conn)) return true;
            if (modelValidator.GetAssocNature(conn) != Nature.CIM) return true;
            if (conn.ClientEnd.Role != null && conn.ClientEnd.Role.Length > 0) {
                // char.IsLower looks only at the first character, so a role starting with a digit
                // or underscore passes.
                if (char.IsLower(conn.ClientEnd.Role[0])) {
                    message = "Connector (" + client.Name + "/" + supplier.Name + ") client role name starts with a lower case letter.";
                    resultCode = new ResultCode(code, message, Severity.HIGH);
                    return false;
                }
            }

            if (conn.SupplierEnd.Role != null && conn.SupplierEnd.Role.Length > 0) {
                if (char.IsLower(conn.SupplierEnd.Role[0])) {
                    message = "Connector (" + client.Name + "/" + supplier.Name + ") supplier role name starts with a lower case letter.";
                    resultCode = new ResultCode(code, message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        public bool CimAssociationEndsNameIsPluralAccordingMultiplicity(MemConnector conn, MemElement client, MemElement supplier) {
            const string code = "AS014";
            if (!IsAssocKind(conn)) return true;
            if (modelValidator.GetAssocNature(conn) != Nature.CIM) return true;

            UmlCardinality clientCard = conn.ClientEnd.Cardinality;
            UmlCardinality suppCard = conn.SupplierEnd.Cardinality;

            // Only MANY ends are checked; the supplier is tested only when the client passes, so
            // at most one failure is reported.
            if (clientCard == UmlCardinality.MANY && !modelValidator.LooksLikePlural(conn.ClientEnd.Role)) {
                message = "Connector (" + client.Name + "/" + supplier.Name + ") client role name has to be plural according cardinality.";
                resultCode = new ResultCode(code, message, Severity.HIGH);
                return false;
            }
            else if (suppCard == UmlCardinality.MANY && !modelValidator.LooksLikePlural(conn.SupplierEnd.Role)) {
                message = "Connector (" + client.Name + "/" + supplier.Name + ") supplier role name has to be plural according cardinality.";
                resultCode = new ResultCode(code, message, Severity.HIGH);
                return false;
            }
            return true;
        }

        public bool CimAssociationEndsNameIsSingularAccordingMultiplicity(MemConnector conn, MemElement client, MemElement supplier) {
            const string code = "AS015";
            if (!IsAssocKind(conn)) return true;
            if (modelValidator.GetAssocNature(conn) != Nature.CIM) return true;
            UmlCardinality clientCard = conn.ClientEnd.Cardinality;
            UmlCardinality suppCard = conn.SupplierEnd.Cardinality;

            // MANY ends belong to AS014 and UNDEFINED ends are skipped here; AS008 is the rule
            // that reports UNDEFINED cardinality on roles.
            if (clientCard != UmlCardinality.MANY && clientCard != UmlCardinality.UNDEFINED && modelValidator.LooksLikePlural(conn.ClientEnd.Role)) {
                message = "Connector (" + client.Name + "/" + supplier.Name + ")'s client should be singular due to multiplicity.";
                resultCode = new ResultCode(code, message, Severity.HIGH);
                return false;
            }
            else if (suppCard != UmlCardinality.MANY && suppCard != UmlCardinality.UNDEFINED && modelValidator.LooksLikePlural(conn.SupplierEnd.Role)) {
                message = "Connector (" + client.Name + "/" + supplier.Name + ")'s supplier should be singular due to multiplicity.";
                resultCode = new ResultCode(code, message, Severity.HIGH);
                return false;
            }
            return true;
        }



        // valid stereotype of dependencies
        public bool DependenciesWithAllowedStereotype(MemConnector conn, MemElement client, MemElement supplier) {
            const string code = "AS016";
            // Exact match on the connector type, so associations and aggregations pass here.
            if (!conn.Type.Equals(DEPENDENCY)) return true;
            Nature assocNat = modelValidator.GetAssocNature(conn);

            List<string> stereoList = modelValidator.GetAllowedDependencyStereotypes(assocNat);

            // Same splitting as for association stereotypes: empty entries are skipped and the
            // first unlisted stereotype fails.
            var stereoArr = conn.StereotypeEx.Split(',');          // in case of multiple stereotypes
            if (stereoArr == null || stereoArr.Length == 0) return true;

            foreach (var stereo in stereoArr) {
                if (stereo.Length > 0 && !stereoList.Contains(stereo)) {
                    message = "Connector (" + client.Name + "/" + supplier.Name + ") is a dependency with an invalid stereotype '" + stereo + "'.";
                    resultCode = new ResultCode(code, message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        // valid direction
        public bool DependenciesWithAllowedDirection(MemConnector conn, MemElement client, MemElement supplier) {
            const string code = "AS017";
            if (!conn.Type.Equals(DEPENDENCY)) return true;

            // Both lookups index the owner dictionary, so a package ID missing from it throws
            // instead of returning false.
            OwningWg clientWgOwnership = modelValidator.GetPackageOwnerDic()[client.ContainingPackage.PackageID];
            OwningWg supplierWgOwnership = modelValidator.GetPackageOwnerDic()[supplier.ContainingPackage.PackageID];

            // The allowed set comes from the client's owner, so the rule reads client to supplier:
            // swapping the two ends can change the result.
            HashSet<OwningWg> allowedNeighborOwners = clientWgOwnership.GetAllowedOtherEndOwners();

            if (!allowedNeighborOwners.Contains(supplierWgOwnership)) {
                message = "Connector (" + client.Name + "/" + supplier.Name + ") is a dependency with an invalid direction.";
                resultCode = new ResultCode(code, message, Severity.HIGH);
                return false;
            }
            return true;
        }

        // no tag list
        public bool DependenciesWithAllowedTagNames(MemConnector conn, MemElement client, MemElement supplier) {
            const string code = "AS018";
            if (!conn.Type.Equals(DEPENDENCY)) return true;

            // Any tagged value at all fails; dependencies must have none.
            if (conn.TaggedValues.Count > 0) {
                message = "Connector (" + client.Name + "/" + supplier.Name + ") is a dependency with invalid tag names.";
                resultCode = new ResultCode(code, message, Severity.HIGH);
                return false;
            }
            return true;
        }
    }
}
