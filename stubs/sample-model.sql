-- Sample model for the stand-in host: a CIM part (IEC61970) and an IEC 61850 part (WG10, listed
-- in nature.iec61850 of sample-settings.txt), with a few faults so that every validator reports
-- something.

INSERT INTO t_package (ea_guid, Package_ID, Parent_ID, Name, TPos) VALUES
    ('{P1}', 1, 0, 'Model', 0),
    ('{P2}', 2, 1, 'IEC61970', 0),
    ('{P3}', 3, 2, 'Wires', 0),
    ('{P4}', 4, 2, 'Domain', 1),
    ('{P5}', 5, 1, 'WG10', 1),
    ('{P6}', 6, 5, 'MetaModel', 0),
    ('{P7}', 7, 5, 'CDCs', 1),
    ('{P8}', 8, 5, 'Abbreviations', 2),
    ('{P9}', 9, 5, 'LNGroupX', 3);

-- The elements that stand for the packages (PDATA1 is the package they stand for).
INSERT INTO t_object (ea_guid, Object_ID, Name, Package_ID, PDATA1, Object_Type, Abstract, IsLeaf, IsRoot, ParentID) VALUES
    ('{E101}', 101, 'IEC61970', 1, '2', 'Package', '0', 0, 0, 0),
    ('{E102}', 102, 'Wires', 2, '3', 'Package', '0', 0, 0, 0),
    ('{E103}', 103, 'Domain', 2, '4', 'Package', '0', 0, 0, 0),
    ('{E104}', 104, 'WG10', 1, '5', 'Package', '0', 0, 0, 0),
    ('{E105}', 105, 'MetaModel', 5, '6', 'Package', '0', 0, 0, 0),
    ('{E106}', 106, 'CDCs', 5, '7', 'Package', '0', 0, 0, 0),
    ('{E107}', 107, 'Abbreviations', 5, '8', 'Package', '0', 0, 0, 0),
    ('{E108}', 108, 'LNGroupX', 5, '9', 'Package', '0', 0, 0, 0);

-- Classes and enumerations.
INSERT INTO t_object (ea_guid, Object_ID, Name, Note, Package_ID, Stereotype, Visibility, Object_Type, Abstract, IsLeaf, IsRoot, ParentID) VALUES
    ('{E201}', 201, 'Float', 'A floating point number.', 4, 'Primitive', 'Public', 'Class', '0', 0, 0, 0),
    ('{E202}', 202, 'Boolean', 'True or false.', 4, 'Primitive', 'Public', 'Class', '0', 0, 0, 0),
    ('{E203}', 203, 'String', 'A string of characters.', 4, 'Primitive', 'Public', 'Class', '0', 0, 0, 0),
    ('{E204}', 204, 'UnitSymbol', 'Units of measure.', 4, 'enumeration', 'Public', 'Enumeration', '0', 0, 0, 0),
    ('{E205}', 205, 'UnitMultiplier', 'Multipliers of units.', 4, 'enumeration', 'Public', 'Enumeration', '0', 0, 0, 0),
    ('{E206}', 206, 'ActivePower', 'Product of voltage and current.', 4, 'CIMDatatype', 'Public', 'Class', '0', 0, 0, 0),
    ('{E207}', 207, 'IEC61970CIMVersion', 'Version of the model.', 2, NULL, 'Public', 'Class', '0', 0, 0, 0),
    ('{E301}', 301, 'Switch', 'A generic switch.', 3, NULL, 'Public', 'Class', '0', 0, 0, 0),
    ('{E302}', 302, 'Breaker', 'A mechanical switch.', 3, NULL, 'Public', 'Class', '0', 0, 0, 0),
    ('{E303}', 303, 'PowerTransformer', 'A transformer.', 3, NULL, 'Public', 'Class', '0', 0, 0, 0),
    ('{E304}', 304, 'PhaseKind', 'Phases.', 3, 'enumeration', 'Public', 'Enumeration', '0', 0, 0, 0),
    ('{E601}', 601, 'LN', 'Logical node.', 6, NULL, 'Public', 'Class', '1', 0, 0, 0),
    ('{E602}', 602, 'CDC', 'Common data class.', 6, NULL, 'Public', 'Class', '1', 0, 0, 0),
    ('{E603}', 603, 'PrimitiveCDC', 'Primitive common data class.', 6, NULL, 'Public', 'Class', '1', 0, 0, 0),
    ('{E701}', 701, 'SPS', 'Single point status.', 7, NULL, 'Public', 'Class', '0', 0, 0, 0),
    ('{E702}', 702, 'DPC', 'Controllable double point.', 7, NULL, 'Public', 'Class', '0', 0, 0, 0),
    ('{E801}', 801, 'AbbreviatedDataObjectNames', 'Abbreviations of data object names.', 8, 'enumeration', 'Public', 'Enumeration', '0', 0, 0, 0),
    ('{E901}', 901, 'XCBR', 'Circuit breaker.', 9, NULL, 'Public', 'Class', '0', 0, 0, 0),
    ('{E902}', 902, 'XSWI', 'Circuit switch.', 9, NULL, 'Public', 'Class', '0', 0, 0, 0);

INSERT INTO t_xref (Client, Description, Type, Name) VALUES
    ('{E201}', '@STEREO;Name=Primitive;', 'element property', 'Stereotypes'),
    ('{E202}', '@STEREO;Name=Primitive;', 'element property', 'Stereotypes'),
    ('{E203}', '@STEREO;Name=Primitive;', 'element property', 'Stereotypes'),
    ('{E204}', '@STEREO;Name=enumeration;', 'element property', 'Stereotypes'),
    ('{E205}', '@STEREO;Name=enumeration;', 'element property', 'Stereotypes'),
    ('{E206}', '@STEREO;Name=CIMDatatype;', 'element property', 'Stereotypes'),
    ('{E304}', '@STEREO;Name=enumeration;', 'element property', 'Stereotypes'),
    ('{E801}', '@STEREO;Name=enumeration;@STEREO;Name=abbr;', 'element property', 'Stereotypes');

-- Attributes and literals. Faults: Breaker.breakerRating starts with its class name (AT023),
-- PowerTransformer.Windings starts upper case and is plural (AT021, AT022),
-- PowerTransformer.ratedS has a missing type (inconsistent), PhaseKind has one literal
-- (CL005, CL006), the abbreviation "rs" starts lower case (AT024), "Blk" repeats the description
-- of "Pos" (AT028), "Ang" is used in no data object (AT029), XCBR.BlkOpn holds an unknown
-- abbreviation (AT020), XCBR.rsCnt starts lower case (AT025), Pos has two types (AT030).
INSERT INTO t_attribute (Object_ID, ID, ea_guid, Name, Notes, Scope, Type, LowerBound, UpperBound, Classifier, IsStatic, Const, "Default", Stereotype) VALUES
    (204, 1, '{A1}', 'W', 'Watt', 'Public', '', '1', '1', '0', 0, 0, NULL, 'enum'),
    (204, 2, '{A2}', 'VA', 'Volt ampere', 'Public', '', '1', '1', '0', 0, 0, NULL, 'enum'),
    (204, 3, '{A3}', 'Hz', 'Hertz', 'Public', '', '1', '1', '0', 0, 0, NULL, 'enum'),
    (205, 4, '{A4}', 'k', 'Kilo', 'Public', '', '1', '1', '0', 0, 0, NULL, 'enum'),
    (205, 5, '{A5}', 'M', 'Mega', 'Public', '', '1', '1', '0', 0, 0, NULL, 'enum'),
    (205, 6, '{A6}', 'none', 'No multiplier', 'Public', '', '1', '1', '0', 0, 0, NULL, 'enum'),
    (206, 7, '{A7}', 'value', '', 'Public', 'Float', '0', '1', '201', 0, 0, NULL, NULL),
    (206, 8, '{A8}', 'unit', '', 'Public', 'UnitSymbol', '0', '1', '204', 0, 0, NULL, NULL),
    (206, 9, '{A9}', 'multiplier', '', 'Public', 'UnitMultiplier', '0', '1', '205', 0, 0, NULL, NULL),
    (207, 10, '{A10}', 'version', '', 'Public', 'String', '0', '1', '203', 1, 1, 'IEC61970CIM17', NULL),
    (207, 11, '{A11}', 'date', '', 'Public', 'String', '0', '1', '203', 1, 1, '2026-01-01', NULL),
    (301, 12, '{A12}', 'normalOpen', '', 'Public', 'Boolean', '0', '1', '202', 0, 0, NULL, NULL),
    (302, 13, '{A13}', 'breakerRating', '', 'Public', 'ActivePower', '0', '1', '206', 0, 0, NULL, NULL),
    (303, 14, '{A14}', 'Windings', '', 'Public', 'Float', '0', '1', '201', 0, 0, NULL, NULL),
    (303, 15, '{A15}', 'ratedS', '', 'Public', 'ApparentPower', '0', '1', '999', 0, 0, NULL, NULL),
    (304, 16, '{A16}', 'a', 'Phase A', 'Public', '', '1', '1', '0', 0, 0, NULL, 'enum'),
    (801, 17, '{A17}', 'Pos', 'Position', 'Public', '', '1', '1', '0', 0, 0, NULL, 'enum'),
    (801, 18, '{A18}', 'Op', 'Operate', 'Public', '', '1', '1', '0', 0, 0, NULL, 'enum'),
    (801, 19, '{A19}', 'Cnt', 'Counter', 'Public', '', '1', '1', '0', 0, 0, NULL, 'enum'),
    (801, 20, '{A20}', 'Blk', 'Position', 'Public', '', '1', '1', '0', 0, 0, NULL, 'enum'),
    (801, 21, '{A21}', 'rs', 'Reset', 'Public', '', '1', '1', '0', 0, 0, NULL, 'enum'),
    (801, 22, '{A22}', 'Ang', 'Angle', 'Public', '', '1', '1', '0', 0, 0, NULL, 'enum'),
    (901, 23, '{A23}', 'Pos', '', 'Public', 'DPC', '1', '1', '702', 0, 0, NULL, NULL),
    (901, 24, '{A24}', 'OpCnt', '', 'Public', 'SPS', '1', '1', '701', 0, 0, NULL, NULL),
    (901, 25, '{A25}', 'BlkOpn', '', 'Public', 'SPS', '1', '1', '701', 0, 0, NULL, NULL),
    (901, 26, '{A26}', 'rsCnt', '', 'Public', 'SPS', '1', '1', '701', 0, 0, NULL, NULL),
    (902, 27, '{A27}', 'Pos', '', 'Public', 'SPS', '1', '1', '701', 0, 0, NULL, NULL);

-- Attribute tags: "unit" is not allowed (AT012); XSWI.Pos moves after a missing sibling (AT013).
INSERT INTO t_attributetag (ea_guid, PropertyID, ElementID, Property, VALUE) VALUES
    ('{AT1}', 1, 12, 'unit', 'none'),
    ('{AT2}', 2, 24, 'moveAfter', 'Pos'),
    ('{AT3}', 3, 27, 'moveAfter', 'Loc');

-- An operation of a CIM class (CL026) whose second parameter has no type in the model (OP005).
INSERT INTO t_operation (Object_ID, OperationID, ea_guid, Name, Scope, Type, ReturnArray, Classifier, IsStatic, Abstract, IsLeaf) VALUES
    (301, 1, '{O1}', 'operate', 'Public', 'void', false, NULL, false, false, 0);

INSERT INTO t_operationparams (ea_guid, Name, OperationID, Pos, Classifier, Type) VALUES
    ('{OP1}', 'open', 1, 0, '202', 'Boolean'),
    ('{OP2}', 'reason', 1, 1, '0', 'int');

-- Associations (the second has a name and a direction: AS001, AS003), a dependency (CL027 on
-- Float) and generalizations.
INSERT INTO t_connector (Connector_ID, ea_guid, Name, Connector_Type, Direction, Start_Object_ID, End_Object_ID, SourceRole, DestRole, SourceAccess, DestAccess, SourceCard, DestCard, SourceIsAggregate, DestIsAggregate) VALUES
    (1, '{C1}', NULL, 'Association', 'Unspecified', 301, 303, 'Switches', 'PowerTransformer', 'Public', 'Public', '0..*', '0..1', 0, 0),
    (2, '{C2}', 'bad', 'Association', 'Source -> Destination', 302, 303, NULL, NULL, 'Public', 'Public', NULL, NULL, 0, 0),
    (3, '{C3}', NULL, 'Dependency', 'Source -> Destination', 302, 201, NULL, NULL, 'Public', 'Public', NULL, NULL, 0, 0),
    (4, '{C4}', NULL, 'Generalization', 'Source -> Destination', 302, 301, NULL, NULL, 'Public', 'Public', NULL, NULL, 0, 0),
    (5, '{C5}', NULL, 'Generalization', 'Source -> Destination', 603, 602, NULL, NULL, 'Public', 'Public', NULL, NULL, 0, 0),
    (6, '{C6}', NULL, 'Generalization', 'Source -> Destination', 701, 603, NULL, NULL, 'Public', 'Public', NULL, NULL, 0, 0),
    (7, '{C7}', NULL, 'Generalization', 'Source -> Destination', 702, 603, NULL, NULL, 'Public', 'Public', NULL, NULL, 0, 0),
    (8, '{C8}', NULL, 'Generalization', 'Source -> Destination', 901, 601, NULL, NULL, 'Public', 'Public', NULL, NULL, 0, 0),
    (9, '{C9}', NULL, 'Generalization', 'Source -> Destination', 902, 601, NULL, NULL, 'Public', 'Public', NULL, NULL, 0, 0);

-- A landscape diagram with a space in its name (DI001, DI003).
INSERT INTO t_diagram (Diagram_ID, ea_guid, ParentID, Package_ID, Name, Diagram_Type, Orientation) VALUES
    (1, '{D1}', 0, 3, 'Main Diagram', 'Logical', 'L');

-- Tagged values: "foo" on Breaker (CL030), "owner" on the Wires package (PK005), one of a
-- missing element (inconsistent).
INSERT INTO t_objectproperties (PropertyID, Object_ID, Value, Property) VALUES
    (1, 301, 'http://iec.ch/TC57/CIM100#', 'nsuri'),
    (2, 302, 'bar', 'foo'),
    (3, 102, 'WG13', 'owner'),
    (4, 999, 'x', 'orphan');

-- Constraints of an element and of an attribute.
INSERT INTO t_objectconstraint (Object_ID, "Constraint", Notes, ConstraintType) VALUES
    (301, 'openOrClosed', 'A switch is open or closed.', 'Invariant');

INSERT INTO t_attributeconstraints (ID, "Constraint", Notes, Type) VALUES
    (24, 'minIdx', '0', 'Invariant');
