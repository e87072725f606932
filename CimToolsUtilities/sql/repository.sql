-- Repository tables read by MemoryRepository.Load, with only the columns its SELECTs read.
-- Names are unquoted (folded to lower case) except "Default" and "Constraint", which the
-- loader quotes. Columns read with ReadBool are boolean; flag columns read with ReadInt32 are
-- integer.
DROP TABLE IF EXISTS t_xref, t_package, t_object, t_attribute, t_operation, t_operationparams,
    t_connector, t_diagram, t_objectproperties, t_attributetag, t_connectortag, t_operationtag,
    t_objectconstraint, t_attributeconstraints;

CREATE TABLE t_xref (
    Client varchar(50), Description text, Type varchar(255), Name varchar(255));

CREATE TABLE t_package (
    ea_guid varchar(40), Package_ID integer PRIMARY KEY, Parent_ID integer, Name varchar(255),
    Notes text, TPos integer);

CREATE TABLE t_object (
    ea_guid varchar(40), Object_ID integer PRIMARY KEY, Name varchar(255), Note text,
    Alias varchar(255), Package_ID integer, PDATA1 varchar(255), Stereotype varchar(255),
    Visibility varchar(50), Classifier integer, Classifier_guid varchar(50), TPos integer,
    Object_Type varchar(255), Abstract char(1), IsLeaf integer, IsRoot integer, ParentID integer,
    Multiplicity varchar(50), Persistence varchar(50), NType integer);

CREATE TABLE t_attribute (
    Object_ID integer, ID integer PRIMARY KEY, ea_guid varchar(50), Name varchar(255),
    Style varchar(255), Notes text, Scope varchar(50), Pos integer, Type varchar(255),
    LowerBound varchar(50), UpperBound varchar(50), Classifier varchar(50), IsStatic integer,
    Const integer, "Default" text, Stereotype varchar(255), IsCollection integer,
    Derived varchar(1));

CREATE TABLE t_operation (
    Object_ID integer, OperationID integer PRIMARY KEY, ea_guid varchar(50), Name varchar(255),
    Style varchar(255), Notes text, Scope varchar(50), Pos integer, Type varchar(255),
    ReturnArray boolean, Classifier varchar(50), IsStatic boolean, Abstract boolean,
    IsLeaf integer);

CREATE TABLE t_operationparams (
    ea_guid varchar(50), Name varchar(255), StyleEx text, Notes text, OperationID integer,
    Pos integer, Classifier varchar(50), Type varchar(255));

CREATE TABLE t_connector (
    Connector_ID integer PRIMARY KEY, ea_guid varchar(40), Name varchar(255), StyleEx text,
    Notes text, Connector_Type varchar(50), Direction varchar(50), Start_Object_ID integer,
    End_Object_ID integer, SourceRole varchar(255), DestRole varchar(255), SourceStyle text,
    DestStyle text, SourceAccess varchar(50), DestAccess varchar(50),
    SourceStereotype varchar(255), DestStereotype varchar(255), SourceRoleNote text,
    DestRoleNote text, SourceIsAggregate integer, DestIsAggregate integer, SourceCard varchar(50),
    DestCard varchar(50), Stereotype varchar(255));

CREATE TABLE t_diagram (
    Diagram_ID integer PRIMARY KEY, ea_guid varchar(40), ParentID integer, Package_ID integer,
    Name varchar(255), Notes text, Diagram_Type varchar(50), Orientation varchar(1),
    Stereotype varchar(255));

CREATE TABLE t_objectproperties (
    PropertyID integer PRIMARY KEY, Object_ID integer, Value varchar(255), Property varchar(255),
    Notes text);

CREATE TABLE t_attributetag (
    ea_guid varchar(40), PropertyID integer PRIMARY KEY, ElementID integer,
    Property varchar(255), VALUE varchar(255), NOTES text);

CREATE TABLE t_connectortag (
    ea_guid varchar(40), PropertyID integer PRIMARY KEY, ElementID integer,
    Property varchar(255), VALUE varchar(255), NOTES text);

CREATE TABLE t_operationtag (
    ea_guid varchar(40), PropertyID integer PRIMARY KEY, ElementID integer,
    Property varchar(255), VALUE varchar(255), NOTES text);

CREATE TABLE t_objectconstraint (
    Object_ID integer, "Constraint" varchar(255), Notes text, ConstraintType varchar(30));

CREATE TABLE t_attributeconstraints (
    ID integer, "Constraint" varchar(255), Notes text, Type varchar(255));
